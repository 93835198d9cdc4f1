namespace EvteNex.ClientInterface.Client.Features
{
    using NLog;

    /// <summary>
    /// Default implementation of a topic tree handler.
    /// </summary>
    /// <seealso cref="ITopicTreeHandler"/>
    public class TopicTreeHandlerDefault : ITopicTreeHandler
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ITopicTreeHandler#onActive(string, IRegisteredHandler)"/>
        public virtual void OnActive(string topicPath, IRegisteredHandler registeredHandler)
        {
            // The registered handler is not stored or used here. A subclass must keep it if it
            // wants to close the registration later.
            LOG.Debug("{0} - Topic tree handler registered for path {1}.", this, topicPath);
        }

        /// <seealso cref="ITopicTreeHandler#onClose(string)"/>
        public virtual void OnClose(string topicPath)
        {
            // After this call no further notifications arrive for the path.
            LOG.Debug("{0} - Topic tree handler closed for path {1}.", this, topicPath);
        }
    }
}
