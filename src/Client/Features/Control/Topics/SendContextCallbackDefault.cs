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
    /// <typeparam name="TC">The type of the contextual value</typeparam>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public class SendContextCallbackDefault<TC> : ISendContextCallback<TC>
    {
        /// <summary>
        /// Logger instance
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// <see cref="IContextCallback{TC}.OnDiscard(TC)"/>
        /// </summary>
        public virtual void OnDiscard(TC context)
        {
            // The context is formatted only when Debug logging is enabled, and a null context is
            // logged as such.
            LOG.Debug("Request discarded. Context: {0}", context);
        }

        /// <summary>
        /// <see cref="ISendContextCallback{TC}.OnComplete(TC)"/>
        /// </summary>
        public virtual void OnComplete(TC context)
        {
            // This behaves like the discard path, logging the caller's context and taking no
            // further action.
            LOG.Debug("Request completed. Context: {0}", context);
        }
    }
}
