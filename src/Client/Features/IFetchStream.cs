using System;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Features;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A callback interface which extends ICallback to provide the ability to receive the results of a 
    /// fetch operation.
    /// </summary>
    /// <seealso cref="ICallback"/>
    [Obsolete("Prefer the use of ITopics.FetchRequest instead.")]
    public interface IFetchStream : IStream
    {
        /// <summary>
        /// Called when a fetch reply is received.
        /// </summary>
        /// <param name="topicPath">The path of the topic from which the content was fetched.</param>
        /// <param name="content">The content that was was fetched.</param>
        void OnFetchReply(string topicPath
            , IContent content);
    }
}
