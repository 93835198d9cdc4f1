using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// An abstract default implementation of the <see cref="ITopicDetailsContextCallback{TContext}"/> callback.
    /// Clients who create callback subscriptions should typically extend this class and only override the methods
    /// they require, rather the implement the interface directly.
    /// </summary>
    /// <seealso cref="ITopicDetailsContextCallback{TContext}"/>
    [System.Obsolete("The use of " + nameof(ITopicDetails) + " to describe topics is being phased out. Use "+ 
                     nameof(Client.Topics.Details.ITopicSpecification)+" instead. The latter is supplied on subscription with " + 
                     nameof(Topics.IValueStream<object>) + " and may also be obtained using the " + 
                     nameof(Client.Features.Control.Topics.ITopicNotifications) + " feature. This method will be removed in a future release.")]
    public class TopicDetailsContextCallbackDefault<TContext> : ContextCallbackDefault<TContext>, ITopicDetailsContextCallback<TContext>
    {
        // ReSharper disable once InconsistentNaming
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Called with the details of a topic when a topic added or selected notification is registered on the client.
        /// </summary>
        /// <param name="context">The context supplied to the notification registration method.</param>
        /// <param name="topicPath">The path of the topic in the topic tree.</param>
        /// <param name="details">The fetched details of the topic.</param>
        /// <seealso cref="EvteNex.ClientInterface.Client.Features.Control.Topics.IAddedTopicNotifications"/>
        /// <seealso cref="ITopicDetails"/>
        public virtual void OnTopicDetails(TContext context, string topicPath, ITopicDetails details)
        {
            // Logged at Info with the notification context appended. Apart from that extra Context
            // field, this matches the non-context default. The details are logged and then
            // dropped, so a subclass has to override this to keep or act on them.
            LOG.Info("{0} - Topic Details received for '{1}' : {2}, Context={3}.", this, topicPath, details, context);
        }

        /// <summary>
        /// Called when the selector expression matched to the topics does not identify a topic in the topic tree.
        /// Notifications are registered with a selector expression.  Only when a topic in the topic tree is identified
        /// by the selector expression is <see cref="OnTopicDetails"/> called.
        /// </summary>
        /// <seealso cref="EvteNex.ClientInterface.Client.Features.Control.Topics.IAddedTopicNotifications"/>
        /// <seealso cref="ITopicDetails"/>
        public virtual void OnTopicUnknown(TContext context, string topicPath)
        {
            // A selector that matched no topic is only logged at Warn, together with the context.
            // No exception is raised and no other callback runs, so a subclass overrides this to
            // react to an unknown path.
            LOG.Warn("{0} - Topic Details requested for '{1}' but topic not known : Context={2}.", this, topicPath, context);
        }
    }
}
