namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using NLog;

    /// <summary>
    /// A default implementation of callback for adding topics.
    /// </summary>
    public class TopicControlAddCallbackDefault
        : CallbackDefault, ITopicControlAddCallback
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ITopicControlAddCallback.OnTopicAdded(string)"/>
        public virtual void OnTopicAdded(string topicPath)
        {
            // The instance label comes from ToString(). The topic path is logged as given, so a
            // null path shows as empty text.
            LOG.Debug(
                "{0} - Topic {1} added.", this, topicPath);
        }

        /// <seealso cref="ITopicControlAddCallback.OnTopicAddFailed(string, TopicAddFailReason)"/>
        public virtual void OnTopicAddFailed(
            string topicPath, TopicAddFailReason reason)
        {
            // The reason is formatted through its ToString(), which for an enum is its member
            // name. Logged at Warn.
            LOG.Warn(
                "{0} - Failed to add topic {1} : {2}.",
                this, topicPath, reason);
        }
    }
}
