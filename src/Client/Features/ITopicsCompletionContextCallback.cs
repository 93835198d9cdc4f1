namespace EvteNex.ClientInterface.Client.Features
{
    using System;

    using NLog;

    /// <summary>
    /// Contextual callback for the completion of a subscribe or unsubscribe request.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release. Use a Task instead.", false )]
    public interface ITopicsCompletionContextCallback<in TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// Called when the request has been completed.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        void OnComplete(TContext context);
    }

    /// <summary>
    /// Default implementation of a contextual callback for the completion of a
    /// subscribe or unsubscribe request.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of the user-specified context object.
    /// </typeparam>
    public class TopicsCompletionContextCallbackDefault<TContext>
        : ContextCallbackDefault<TContext>, ITopicsCompletionContextCallback<TContext>
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ITopicsCompletionContextCallback{TContext}.OnComplete(TContext)"/>
        public virtual void OnComplete(TContext context)
        {
            // The context is formatted through its ToString(). A null context is allowed and logs
            // as empty text.
            LOG.Debug(
                "{0} - Completed subscribe/unsubscribe, Context={1}.",
                this, context);
        }
    }
}
