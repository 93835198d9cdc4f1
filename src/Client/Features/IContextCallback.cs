namespace EvteNex.ClientInterface.Client.Features
{
    using System;

    using NLog;

    /// <summary>
    /// Interface for a callback with a user-specified context.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IContextCallback<in TContext>
    {
        /// <summary>
        /// Called when the callback is discarded, as a result of either normal
        /// operation or failure.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        void OnDiscard(TContext context);
    }

    /// <summary>
    /// Default implementation of a callback with context.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    public class ContextCallbackDefault<TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="IContextCallback{TContext}.OnDiscard(TContext)"/>
        public virtual void OnDiscard(TContext context)
        {
            // A discard is logged at Warn rather than Debug, so it still shows under a normal
            // logging level. Every contextual default that derives from this class inherits it
            // unless the method is overridden.
            LOG.Warn(
                "{0} - Callback discarded : Context={1}.",
                this, context);
        }
    }
}
