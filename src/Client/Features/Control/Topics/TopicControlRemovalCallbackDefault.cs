namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using NLog;

    using EvteNex.ClientInterface.Client.Callbacks;

    /// <summary>
    /// A default implementation of a callback for removing topics.
    /// </summary>
    public class TopicControlRemovalCallbackDefault
        : DefaultCallback, ITopicControlRemovalCallback
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ITopicControlRemovalCallback#OnTopicsRemoved()"/>
        public virtual void OnTopicsRemoved()
        {
            // No path is logged, because the callback receives none.
            LOG.Debug("{0} - Removed topic(s).", this);
        }
    }
}
