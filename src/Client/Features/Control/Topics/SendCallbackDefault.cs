namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using Callbacks;
    using NLog;
    using System;

    /// <summary>
    /// Callback called when a send operation has completed.
    /// @deprecated Since 4.1.0 Messaging API is replaced with Messaging and Session Control Service support which allows a client
    ///             to register a handler for a session filter. All existing code using this API should therefore be converted to
    ///             use the newer Service API or adapted to your security implementation.
    ///             See Diffusion.Features.Control.Clients.RegisterServiceHandler for more information.
    /// </summary>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This class will be removed in a future release.")]
    public class SendCallbackDefault : ISendCallback
    {
        /// <summary>
        /// Logger instance
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// <see cref="ICallback.OnDiscard()"/>
        /// </summary>
        public virtual void OnDiscard()
        {
            // The default only logs the discard. Override it to retry or otherwise react to lost
            // requests.
            LOG.Debug("Request discarded.");
        }

        /// <summary>
        /// <see cref="ISendCallback.OnComplete()"/>
        /// </summary>
        public virtual void OnComplete()
        {
            // Completion is logged at Debug level only, so it is silent in normal operation.
            LOG.Debug("Request completed.");
        }
    }
}
