using System;
using NLog;
using EvteNex.ClientInterface.Client.Content;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// An abstract default implementation of the <see cref="IFetchContextStream{TContext}"/> callback. Clients who
    /// create stream subscriptions should typically extend this class and only override the methods
    /// they require, rather the implement the interface directly.
    /// </summary>
    /// <seealso cref="IFetchContextStream{TContext}"/>
   [Obsolete("Prefer the use of " + nameof(Client.Features.ITopics) + ".FetchRequest instead.")]
    public class FetchContextStreamDefault<TContext> : ContextStreamDefault<TContext>, IFetchContextStream<TContext>
    {
        // ReSharper disable once InconsistentNaming
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Called when a fetch reply is received after a fetch request.
        /// </summary>
        /// <param name="context">The given fetch context.</param>
        /// <param name="topicPath">The path of the topic that returned the fetched message.</param>
        /// <param name="content">The fetched content, See <see cref="IContent"/>.</param>
        /// <seealso cref="IContent"/>
        public virtual void OnFetchReply(TContext context, string topicPath, IContent content)
        {
            // Same as the non-context fetch default, with the fetch context appended to the Debug
            // line. Content is not kept. OnClose comes from ContextStreamDefault, which also only
            // logs.
            LOG.Debug("{0} - Fetch reply received for '{1}' : {2}, Context={3}.", this, topicPath, content, context);
        }
    }
}
