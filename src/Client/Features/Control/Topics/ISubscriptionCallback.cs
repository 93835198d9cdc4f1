namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using System;

    using NLog;

    /// <summary>
    /// A callback for subscription and unsubscription operations.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface ISubscriptionCallback : ICallback
    {
        /// <summary>
        /// Called when the operation succeeds.
        /// </summary>
        void OnComplete();
    }

    /// <summary>
    /// Default implementation of a callback for subscription and unsubscription
    /// operations.
    /// </summary>
    public class SubscriptionCallbackDefault : CallbackDefault, ISubscriptionCallback
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ISubscriptionCallback.OnComplete()"/>
        public virtual void OnComplete()
        {
            // This labels the message with GetType().Name, which is the runtime type's short name,
            // not ToString(). A subclass therefore logs under its own name.
            LOG.Debug( "{0} - subscription/unsubscription complete", GetType().Name );
        }
    }
}
