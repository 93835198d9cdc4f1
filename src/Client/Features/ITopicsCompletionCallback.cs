namespace EvteNex.ClientInterface.Client.Features
{
    using System;

    using NLog;

    /// <summary>
    /// Callback for the completion of a subscribe or unsubscribe request.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release. Use a Task instead.", false )]
    public interface ITopicsCompletionCallback : ICallback
    {
        /// <summary>
        /// Called when the request has been completed.
        /// </summary>
        void OnComplete();
    }

    /// <summary>
    /// Default implementation of a callback for the completion of a subscribe
    /// or unsubscribe request.
    /// </summary>
    public class TopicsCompletionCallbackDefault : CallbackDefault, ITopicsCompletionCallback
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ITopicsCompletionCallback.OnComplete()"/>
        public virtual void OnComplete()
        {
            // The instance label comes from ToString(), so it defaults to the full type name
            // unless a subclass overrides it.
            LOG.Debug("{0} - Completed subscribe/unsubscribe.", this);
        }
    }
}
