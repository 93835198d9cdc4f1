namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using NLog;

    /// <summary>
    /// Callback called when a topic update has completed.
    /// @deprecated Since 4.7
    /// Use the topic-type-specific update callbacks instead, for example TopicUpdateRecordCallback
    /// </summary>
    /// <typeparam name="TC">Type of the user supplied state value to call back with</typeparam>
    public class TopicUpdateContextCallbackDefault<TC> : ITopicUpdateContextCallback<TC>
    {
        /// <summary>
        /// Logger instance
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// <see cref="ITopicUpdateContextCallback{TC}.OnSuccess(string, TC)"/>
        /// </summary>
        public virtual void OnSuccess(string topicPath, TC context)
        {
            // The default only records success at Debug level with the path and context.
            LOG.Debug("Topic path: {0}, Context: {1}.", topicPath, context);
        }

        /// <summary>
        /// <see cref="ITopicUpdateContextCallback{TC}.OnError(string, TopicSourceErrorDetails, TC)"/>
        /// </summary>
        public virtual void OnError(string topicPath, TopicSourceErrorDetails error, TC context)
        {
            // Errors are also logged at Debug level, so they are silent unless a subclass
            // overrides this.
            LOG.Debug("Topic path: {0}, Error: {1}, Context: {2}.", topicPath, error, context);
        }
    }
}
