using NLog;

namespace EvteNex.ClientInterface.Client.Callbacks
{
    /// <summary>
    /// A default implementation to handle callbacks when a path is registered
    /// </summary>
    public class DefaultTopicTreeHandler : ITopicTreeHandler
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <inheritdoc />
        public virtual void OnRegistered(string topicPath, IRegistration registration)
        {
            // Passing this logs the handler's ToString, which tells instances apart when several
            // paths are registered.
            LOG.Debug("{0} - Topic tree handler registered for path {1}.", this, topicPath);
        }

        /// <inheritdoc />
        public virtual void OnClose(string topicPath)
        {
            LOG.Debug("{0} - Topic tree handler closed for path {1}.", this, topicPath);
        }

        /// <inheritdoc />
        public virtual void OnError(string topicPath, ErrorReason errorReason)
        {
            // Errors are logged at Warn, above the Debug level used for registration and close.
            LOG.Warn("{0} - Topic tree handler error for path {1} : {2}.", this, topicPath, errorReason);
        }
    }
}
