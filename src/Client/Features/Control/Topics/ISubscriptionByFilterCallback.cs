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
    /// A callback for subscribing and unsubscribing operations by a selector.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface ISubscriptionByFilterCallback : ICallback
    {
        /// <summary>
        /// Called when the operation succeeds.
        /// </summary>
        /// <param name="numberSelected">The number of sessions selected</param>
        void OnComplete(int numberSelected);

        /// <summary>
        /// Called when the operation is rejected because of a number of errors.
        /// </summary>
        /// <param name="errors">The list of errors.</param>
        void OnRejected(ICollection<IErrorReport> errors);
    }

    /// <summary>
    /// Default implementation of a callback for subscribing and unsubscribing
    /// operations by a selector.
    /// </summary>
    public class SubscriptionByFilterCallbackDefault
        : DefaultCallback, ISubscriptionByFilterCallback
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ISubscriptionByFilterCallback#OnComplete(int)"/>
        public virtual void OnComplete(int numberSelected)
        {
            // A count of zero still counts as completion and is logged at Debug. The operation
            // simply matched no sessions.
            LOG.Debug("{0} - subscription/unsubscription complete : {1} sessions selected.", GetType().Name, numberSelected);
        }

        /// <seealso cref="ISubscriptionByFilterCallback#OnRejected(ICollection&lt;IErrorReport>)"/>
        public virtual void OnRejected(ICollection<IErrorReport> errors)
        {
            // errors must not be null, because ToArray() throws on a null source. An empty
            // collection is accepted and logs an empty element list. Logged at Error, which is
            // stronger than the Warn used by other rejections here.
            LOG.Error("{0} - subscription/unsubscription rejected : {1}", GetType().Name, StringUtils.ToElementString(errors.ToArray()));
        }
    }
}
