namespace EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl
{
    using System;
    using System.Collections.Generic;

    using NLog;

    using EvteNex.ClientInterface.Client.Callbacks;
    using EvteNex.ClientInterface.Client.Types;

    /// <summary>
    /// Contextual callback for updating the security store.
    /// An error Should be assumed if neither <see cref="OnSuccess(TContext)" />
    /// or <see cref="OnRejected(TContext,IReadOnlyCollection{IErrorReport})" />
    /// methods are called.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IUpdateStoreContextCallback<in TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// Called when a successful response is received to the update store
        /// request.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        void OnSuccess(TContext context);

        /// <summary>
        /// Called when the operation is rejected because of a number of errors.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        /// <param name="errors">The list of errors.</param>
        void OnRejected(
            TContext context, IReadOnlyCollection<IErrorReport> errors);
    }

    /// <summary>
    /// Default implementation of a contextual completion callback for updating a security store.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    public class UpdateStoreContextCallbackDefault<TContext>
        : DefaultContextCallback<TContext>, IUpdateStoreContextCallback<TContext>
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="IUpdateStoreContextCallback{TContext}.OnSuccess(TContext)"/>
        public void OnSuccess(TContext context)
        {
            // This method is not virtual, unlike the other defaults, so a subclass can only hide
            // it rather than override it.
            LOG.Debug("Security store updated : Context={0}", context);
        }

        /// <seealso cref="IUpdateStoreContextCallback{TContext}.OnRejected(TContext,
        /// IReadOnlyCollection{IErrorReport})"/>
        public void OnRejected(
            TContext context, IReadOnlyCollection<IErrorReport> errors)
        {
            // This is also non-virtual. Only the error count is logged, and a null errors
            // collection throws on reading Count.
            LOG.Warn(
                 "Failed to update security store - {0} errors : Context={1}.",
                 errors.Count,
                 context);
        }
    }
}
