using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Internal.Streams
{
    /// <summary>
    /// An interface to be impemented by a registry of message streams.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal interface IMessageStreamRegistry
    {
        /// <summary>
        /// Register a stream with a topic selector. Note that this is not the same as the
        /// subscription-based selector on the server. It is a topic selector interface.
        /// </summary>
        /// <param name="selector">The selector which indicates the matching topic strings.</param>
        /// <param name="stream">The stream to associate with the selected topics.</param>
        void Add(ITopicSelector selector, IMessageStream stream);

        /// <summary>
        /// Register a stream as a stream to which to deliver a message for which there is
        /// no stream registered. Such a stream will receive a callback once per
        /// message which falls back in this way.
        /// </summary>
        /// <param name="stream">The stream to which to send the message.</param>
        void AddFallback(IMessageStream stream);  
        
        /// <param name="stream">The stream to remove.</param>
        void Remove(IMessageStream stream);

        /// <param name="topicPath">The topic path for which streams are required.</param>
        /// <returns>The list of streams which are registered for the given topic path.</returns>
        IReadOnlyCollection<IMessageStream> GetStreamsToNotify(string topicPath);  
        
        /// <summary>
        /// Discard all the registered streams.
        /// </summary>
        void DiscardAll();
    }
}
