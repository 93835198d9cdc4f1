using System;
using NLog;
using EvteNex.ClientInterface.Client.Content;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// An abstract default implementation of the <see cref="IFetchStream"/> callback. Clients who
    /// create stream subscriptions should typically extend this class and only override the methods
    /// they require, rather the implement the interface directly.
    /// </summary>
    /// <seealso cref="IFetchStream"/>
    [Obsolete("Prefer the use of " + nameof(Client.Features.ITopics) + ".FetchRequest instead.")]
    public class FetchStreamDefault : StreamDefault, IFetchStream
    {
        // ReSharper disable once InconsistentNaming
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Called when a fetch reply is received after a fetch request.
        /// </summary>
        /// <param name="topicPath">The path of the topic that returned the fetched message.</param>
        /// <param name="content">The fetched content, See <see cref="IContent"/>.</param>
        /// <seealso cref="IContent"/>
        public virtual void OnFetchReply(string topicPath, IContent content)
        {
            // The default reply handler only logs at Debug and does not store the content. A
            // subclass must override this to use the fetched value. OnClose is inherited from
            // StreamDefault.
            LOG.Debug("{0} - Fetch reply received for '{1}' : {2}.", this, topicPath, content);
        }
    }
}
