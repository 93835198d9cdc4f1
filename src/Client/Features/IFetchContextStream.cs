using System;
using EvteNex.ClientInterface.Client.Content;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A callback interface which extends ICallback to provide the ability to receive the results of a fetch operation.
    /// </summary>
    /// <typeparam name="TContext">The type of context information used.</typeparam>
    /// <seealso cref="ICallback"/>
    [Obsolete("Prefer the use of ITopics.FetchRequest instead.")]
    public interface IFetchContextStream<in TContext> : IContextStream<TContext>
    {
        /// <summary>
        /// Indicates that a fetch reply has been received.
        /// </summary>
        /// <param name="context">The contextual information about the result;</param>
        /// <param name="topicPath">The path of the topic from which the content was fetched.</param>
        /// <param name="content">The content that was was fetched.</param>
        void OnFetchReply(TContext context, string topicPath, IContent content);
    }
}
