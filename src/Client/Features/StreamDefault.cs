using NLog;
using EvteNex.ClientInterface.Client.Callbacks;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// An abstract default implementation of the <see cref="IStream"/> callback. Clients who
    /// create stream subscriptions should typically extend this class and only override the methods
    /// they require, rather the implement the interface directly.
    /// </summary>
    /// <seealso cref="IStream"/>
    [System.Obsolete("Will be removed in a future release.")]
    public class StreamDefault : CallbackDefault, IStream
    {
        // ReSharper disable once InconsistentNaming
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Closing is only logged at Debug. A subclass that holds resources tied to the stream
        /// overrides this to release them.
        /// </summary>
        public virtual void OnClose()
        {
            LOG.Debug("{0} - Stream closed.", this);
        }
    }
}
