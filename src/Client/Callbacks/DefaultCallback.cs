using NLog;


namespace EvteNex.ClientInterface.Client.Callbacks {

    /// <summary>
    /// Default callbacks. This class has the correct implementation of the
    /// <code>OnError(ErrorReason)</code> method, that merely logs to the named logger from NLog, at warning level.
    /// </summary>
    public class DefaultCallback : ICallback {

        /// <summary>
        /// The logger is named after DefaultCallback itself, not after any subclass.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();


        /// <inheritdoc />
        public virtual void OnError(ErrorReason errorReason) {
            // Logs at Warn, with this object's ToString so the failing callback can be identified.
            LOG.Warn("{0} - Error received : Reason={1}.", this, errorReason);
        }
    }
}
