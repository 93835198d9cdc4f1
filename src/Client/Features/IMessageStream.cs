using System;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A callback interface which extends ICallback to provide the ability to process
    /// messages that arrive on topic paths according to the type of the registered stream.
    /// </summary>
    /// <seealso cref="EvteNex.ClientInterface.Client.Callbacks.IStream"/>
    /// <seealso cref="ISession.SubscriptionFeature"/>
    /// <seealso cref="EvteNex.ClientInterface.Client.Features.Control.Topics.IMessageHandler"/>
    /// <seealso cref="IMessage"/>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public interface IMessageStream : EvteNex.ClientInterface.Client.Callbacks.IStream, EvteNex.ClientInterface.Client.Callbacks.ICallback
    {
        /// <summary>
        /// Called when a message has been received on a topic path that matches the stream.
        /// </summary>
        /// <param name="topicPath">The topic path on which the message was received.</param>
        /// <param name="content">The message content.</param>
        /// <param name="context">Service context pertaining to the receipt of the message.</param>
        void OnMessageReceived(string topicPath, IContent content, IReceiveContext context);
    }
}
