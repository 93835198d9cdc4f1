namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using NLog;
    using Callbacks;

    /// <summary>
    /// Update source default implementation.
    /// @deprecated Since 4.7
    /// Singleton Update Sources are deprecated; use exclusive Update Sources instead.
    /// </summary>
    [System.Obsolete("ITopicUpdateControl has been replaced by the ITopicUpdate and will be removed in a future release.")]
    public class TopicUpdateSourceDefault : DefaultTopicTreeHandler, ITopicUpdateSource
    {
        /// <summary>
        /// Logger instance
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// <see cref="ITopicUpdateSource.OnActive(string, ITopicUpdater)"/>
        /// </summary>
        public virtual void OnActive(string topicPath, ITopicUpdater updater)
        {
            // The default only logs the change of state. The updater it receives is not stored, so
            // this default never sends updates.
            LOG.Debug("Update source is active for '{0}'.", topicPath);
        }

        /// <summary>
        /// <see cref="ITopicUpdateSource.OnStandby(string)"/>
        /// </summary>
        public virtual void OnStandby(string topicPath)
        {
            // In standby the default only logs and sends nothing.
            LOG.Debug("Update source is in standby for '{0}'.", topicPath);
        }
    }
}
