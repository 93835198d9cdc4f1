namespace EvteNex.ClientInterface.Client.Features
{
    using System;

    using NLog;

    /// <summary>
    /// Interface for a callback.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface ICallback
    {
        /// <summary>
        /// Called when the callback is discarded, as a result of either normal
        /// operation or failure.
        /// </summary>
        void OnDiscard();
    }

    /// <summary>
    /// Default implementation of a callback.
    /// </summary>
    public class CallbackDefault : ICallback
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ICallback.OnDiscard()"/>
        public virtual void OnDiscard()
        {
            // Logged at Warn so a dropped callback is visible under a normal logging level. All
            // non-contextual defaults that derive from this class share this behaviour.
            LOG.Warn( "{0} - Callback discarded.", this );
        }
    }
}
