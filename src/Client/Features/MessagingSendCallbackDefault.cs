using NLog;
using EvteNex.ClientInterface.Client.Internal.Routing;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Implement the callback that is given to the sending of messages.
    /// </summary>
    internal class MessagingSendCallbackDefault : ICallback
    {
        // ReSharper disable once InconsistentNaming
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The default completion handling only writes an Info log entry. Subclasses override this
        /// to react to a completed send.
        /// </summary>
        public virtual void OnComplete()
        {
            LOG.Info(string.Empty);
        }

        /// <summary>
        /// Discards are logged at Info, the same level as completions.
        /// </summary>
        public virtual void OnDiscard()
        {
            LOG.Info(string.Empty);
        }
    }
}
