using NLog;


namespace EvteNex.ClientInterface.Client.Callbacks {

    /// <summary>
    /// Default Server Handler. Server handlers receive callbacks for operations through
    /// the <code>IServerHandler</code> interface, this default class has correct implementation for debugging purposes.
    /// </summary>
    public class DefaultServerHandler : IServerHandler {

        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();


        /// <inheritdoc />
        public virtual void OnRegistered(IRegistration registration) {
            LOG.Debug("{0} - server handler registered", this);
        }


        /// <inheritdoc />
        public virtual void OnClose() {
            LOG.Debug("{0} - server handler closed", this);
        }


        /// <inheritdoc />
        public virtual void OnError(ErrorReason errorReason) {
            // Unlike DefaultCallback, this handler logs errors only at Debug, so they are hidden
            // under the usual Warn threshold.
            LOG.Debug("{0} - server handler error, reason={1}", this, errorReason);
        }
    }
}
