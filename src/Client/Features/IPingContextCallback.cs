namespace EvteNex.ClientInterface.Client.Features
{
    using System;

    using NLog;

    /// <summary>
    /// Interface for the callback of a contextual ping request.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IPingContextCallback<in TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// Invoked when a ping response is received.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        /// <param name="details">The ping details.</param>
        void OnPingResponse(
            TContext context,
            IPingDetails details);
    }

    /// <summary>
    /// Default implementation of a callback for a contextual ping request.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    public class PingContextCallbackDefault<TContext>
        : ContextCallbackDefault<TContext>, IPingContextCallback<TContext>
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="IPingContextCallback{TContext}.OnPingResponse(TContext,
        /// EvteNex.ClientInterface.Client.Features.IPingDetails)"/>
        public virtual void OnPingResponse(
            TContext context,
            IPingDetails details)
        {
            // The details and context objects appear through their own ToString(). A null context
            // is allowed and shows as empty text in the message. Overrides that do not call this
            // method log nothing.
            LOG.Debug(
                "{0} - Ping response : {1}, Context={2}.",
                this, details, context);
        }
    }
}
