namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using System;

    using NLog;

    /// <summary>
    /// A contextualized callback for subscription and unsubscription
    /// operations.
    /// </summary>
    /// <typeparam name="TC">
    /// The type of the user-specified context object.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface ISubscriptionContextCallback<in TC> : IContextCallback<TC>
    {
        /// <summary>
        /// Called when the operation succeeds.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        void OnComplete(TC context);
    }

    /// <summary>
    /// Default implementation of a contextualized callback for subscription
    /// and unsubscription operations.
    /// </summary>
    /// <typeparam name="TC">
    /// The type of the user-specified context object.
    /// </typeparam>
    public class SubscriptionContextCallbackDefault<TC>
        : ContextCallbackDefault<TC>, ISubscriptionContextCallback<TC>
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ISubscriptionContextCallback{TC}#onComplete(TC)"/>
        public virtual void OnComplete(TC context)
        {
            // Uses the runtime type name, as the non-contextual version does. The context appears
            // through its ToString().
            LOG.Debug( "{0} - subscription/unsubscription complete, context={1}", GetType().Name, context );
        }
    }
}
