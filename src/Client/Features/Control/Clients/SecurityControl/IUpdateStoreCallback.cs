namespace EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl
{
    using System;
    using System.Collections.Generic;

    using NLog;

    using EvteNex.ClientInterface.Client.Callbacks;
    using EvteNex.ClientInterface.Client.Types;

    /// <summary>
    /// Callback for updating the security store.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IUpdateStoreCallback : ICallback
    {
        /// <summary>
        /// Called when a successful response is received to the update store
        /// request.
        /// </summary>
        void OnSuccess();

        /// <summary>
        /// Called when the operation is rejected because of a number of errors.
        /// </summary>
        /// <param name="errors">The list of errors.</param>
        void OnRejected(IReadOnlyCollection<IErrorReport> errors);
    }

    /// <summary>
    /// Default implementation of a callback for updating the security store.
    /// </summary>
    public class UpdateStoreCallbackDefault
        : DefaultCallback, IUpdateStoreCallback
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="IUpdateStoreCallback.OnSuccess()"/>
        public virtual void OnSuccess()
        {
            // No instance label is included, so concurrent updates log identical lines.
            LOG.Debug("Security store updated.");
        }

        /// <seealso cref="IUpdateStoreCallback.OnRejected(IReadOnlyCollection&lt;IErrorReport>)"/>
        public virtual void OnRejected(IReadOnlyCollection<IErrorReport> errors)
        {
            // Only the count of errors is logged, not their contents. errors must not be null, or
            // reading Count throws.
            LOG.Warn("Failed to update security store - {0} errors.", errors.Count);
        }
    }
}
