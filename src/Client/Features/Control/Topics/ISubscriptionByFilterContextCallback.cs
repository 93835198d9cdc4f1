namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using NLog;

    using EvteNex.ClientInterface.Client.Callbacks;
    using EvteNex.ClientInterface.Client.Types;
    using EvteNex.ClientInterface.Utils;

    /// <summary>
    /// A contextual callback for subscribing and unsubscribing operations by a selector.
    /// </summary>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface ISubscriptionByFilterContextCallback<in TC> : IContextCallback<TC>
    {
        /// <summary>
        /// Called when the operation succeeds.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        /// <param name="numberSelected">The number of sessions selected</param>
        void OnComplete(TC context, int numberSelected);

        /// <summary>
        /// Called when the operation is rejected because of a number of errors.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        /// <param name="errors">The list of errors.</param>
        void OnRejected(TC context, ICollection<IErrorReport> errors);
    }

    /// <summary>
    /// Default implementation of a contextual callback for subscribing and unsubscribing
    /// operations by a selector.
    /// </summary>
    /// <typeparam name="TC">
    /// The type of the user-specified context object.
    /// </typeparam>
    public class SubscriptionByFilterContextCallbackDefault<TC>
        : DefaultContextCallback<TC>, ISubscriptionByFilterContextCallback<TC>
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ISubscriptionByFilterContextCallback{TC}#onComplete(TC, int)"/>
        public virtual void OnComplete(TC context, int numberSelected)
        {
            // A numberSelected of zero is still a successful completion.
            LOG.Debug("{0} - subscription/unsubscription complete : {1} sessions selected, context={2}", GetType().Name, numberSelected, context);
        }

        /// <seealso cref="ISubscriptionByFilterContextCallback{TC}#onRejected(TC, ICollection&lt;IErrorReport>)"/>
        public virtual void OnRejected(TC context, ICollection<IErrorReport> errors)
        {
            // errors must be non-null for ToArray(). The context is appended after the error list.
            LOG.Error("{0} - subscription/unsubscription rejected : {1}, context={2}", GetType().Name, StringUtils.ToElementString(errors.ToArray()), context);
        }
    }
}
