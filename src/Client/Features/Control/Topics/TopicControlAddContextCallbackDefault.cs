namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using NLog;

    /// <summary>
    /// A default implementation of contextualized callback for adding topics.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of the user-specified context object.
    /// </typeparam>
    public class TopicControlAddContextCallbackDefault<TContext>
        : ContextCallbackDefault<TContext>, ITopicControlAddContextCallback<TContext>
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ITopicControlAddContextCallback{TContext}.OnTopicAdded(TContext, string)"/>
        public virtual void OnTopicAdded(
            TContext context, string topicPath)
        {
            // The context is appended last, so the message stays in the same order as the
            // non-contextual one.
            LOG.Debug(
                "{0} - Topic {1} added, Context={2}.",
                this, topicPath, context);
        }

        /// <seealso cref="ITopicControlAddContextCallback{TContext}.OnTopicAddFailed(TContext, string,
        /// TopicAddFailReason)"/>
        public virtual void OnTopicAddFailed(
            TContext context, string topicPath, TopicAddFailReason reason)
        {
            // Argument order follows the placeholders {0} to {3}. Reordering them mislabels the
            // fields in the log.
            LOG.Warn(
                "{0} - Failed to add topic {1} : {2}, Context={3}.",
                this, topicPath, reason, context);
        }
    }
}
