using NLog;


namespace EvteNex.ClientInterface.Client.Callbacks {

    /// <summary>
    /// Default streams. This class inherits the
    /// <code>OnError(ErrorReason)</code> method, that merely logs to the named logger from NLog, at warning level.
    /// </summary>
    public class DefaultStream : DefaultCallback, IStream {

        /// <summary>
        /// This logger hides the one in DefaultCallback, so stream closes and errors are logged
        /// under different logger names.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();


        /// <inheritdoc />
        public virtual void OnClose() {
            // A close is logged at Debug level, but errors are logged at Warn.
            LOG.Debug("{0} - Stream closed.", this);
        }
    }
}
