namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using NLog;
    using Callbacks;

    /// <summary>
    /// Update callback default implementation, which may optionally be implemented instead of the individual
    /// callback methods
    /// </summary>
    /// @deprecated Since 4.7
    /// This callback interface has been replaced by the richer set of more specific callback interfaces. See the documentation for ITopicUpdate.SetUpdater for further information.
    [System.Obsolete("ITopicUpdateControl has been replaced by the ITopicUpdate and will be removed in a future release.")]
    public class ITopicUpdaterUpdateCallbackDefault : ITopicUpdaterUpdateCallback
    {
        /// <summary>
        /// Logger instance
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// <see cref="ITopicUpdaterUpdateCallback.OnSuccess()"/>
        /// </summary>
        public virtual void OnSuccess()
        {
            // This default only logs at Debug level. Subclasses override it to act on success.
            LOG.Debug("Update succeeded");
        }

        /// <summary>
        /// <see cref="ITopicUpdaterUpdateCallback.OnError(ErrorReason)"/>
        /// </summary>
        public virtual void OnError(ErrorReason errorReason)
        {
            // Update failures are logged at Warn level rather than Debug so they are more likely
            // to be noticed.
            LOG.Warn("Topic update error: {0}", errorReason);
        }
    }
}
