/*
 * Provides topic updating over byte content, with the actual sending left to subclasses through
 * UpdateBytes, ApplyDelta and CreateValueUpdater. The public Update overloads reject null
 * arguments, convert the IBytes data with Bytes.FromBytes, and forward everything to UpdateBytes.
 * The overload without a context passes its callback as the context and pairs it with the shared
 * UPDATE_CALLBACK_ADAPTER, so results come back through the same context-callback path as the
 * other overload. The string-content overloads always throw NotSupportedException. ValueUpdater
 * resolves the data type for the requested value type and hands it to the subclass.
 */
namespace EvteNex.ClientInterface.Client.Internal.Services
{
    using System;
    using Features.Control.Topics;
    using Callbacks;
    using EvteNex.ClientInterface.Data;
    using TopicSelectors;

    /// <summary>
    /// The abstract topic updater.
    /// <para>
    /// INTERNAL.
    /// </para>
    /// </summary>
    [System.Obsolete("INTERNAL: Will be removed in a future release.")]
    internal abstract class AbstractUpdater
        : IBytesUpdater, ITopicUpdater
    {
        /// <summary>
        /// The data types.
        /// </summary>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// The topic selector parser.
        /// </summary>
        private readonly ITopicSelectorParser topicSelectorParser;

        /// <summary>
        /// Attachment point for immediate callback registrations.
        /// </summary>
        public static readonly ITopicUpdaterUpdateContextCallback<ITopicUpdaterUpdateCallback>
            UPDATE_CALLBACK_ADAPTER = new UpdateContextCallback();

        /// <summary>
        /// Adaptor for immediate callbacks.
        /// </summary>
        [System.Obsolete("INTERNAL: Will be removed in a future release.")]
        private class UpdateContextCallback : ITopicUpdaterUpdateContextCallback<ITopicUpdaterUpdateCallback>, IContextCallback<ITopicUpdaterUpdateCallback>
        {
            /// <summary>
            /// The context here is the caller's own callback, so the adapter keeps no state and one
            /// static instance can serve every update.
            /// </summary>
            public void OnError(ITopicUpdaterUpdateCallback context, ErrorReason errorReason)
            {
                context.OnError(errorReason);
            }

            /// <summary>
            /// A success reported through the adapter calls OnSuccess on the callback that was
            /// passed as the context.
            /// </summary>
            public void OnSuccess(ITopicUpdaterUpdateCallback context)
            {
                context.OnSuccess();
            }
        }

        /// <summary>
        /// Update specified topic with value content.
        /// </summary>
        /// <typeparam name="TContext">Context type.</typeparam>
        /// <param name="topicPath">Topic path.</param>
        /// <param name="value">Value content, never <code>null</code>.</param>
        /// <param name="context">User supplied context.</param>
        /// <param name="callback">Callback instance, never <code>null</code>.</param>
        public abstract void
            UpdateBytes<TContext>(
                string topicPath, IInternalBytes value, TContext context, ITopicUpdaterUpdateContextCallback<TContext> callback);

        /// <summary>
        /// Apply delta to the specified topic path.
        /// </summary>
        /// <typeparam name="TContext">Context type.</typeparam>
        /// <param name="topicPath">Topic path.</param>
        /// <param name="delta">Delta content.</param>
        /// <param name="context">Context, can be <code>null</code>.</param>
        /// <param name="callback">Callback.</param>
        public abstract void ApplyDelta<TContext>(
            string topicPath, IInternalBytes delta, TContext context, ITopicUpdaterUpdateContextCallback<TContext> callback);

        /// <summary>
        /// Neither dependency is checked for null here, so a null value only fails later, when
        /// ValueUpdater uses it.
        /// </summary>
        protected AbstractUpdater(IDataTypes dataTypes, ITopicSelectorParser topicSelectorParser)
        {
            this.dataTypes = dataTypes;
            this.topicSelectorParser = topicSelectorParser;
        }

        public IValueUpdater<TValue> ValueUpdater<TValue>()
        {
            // The IDataType for TValue is looked up on every call, then the subclass builds the
            // updater from it and the stored selector parser.
            return CreateValueUpdater(this.dataTypes.Get<TValue>(), this.topicSelectorParser);
        }

        public void Update(string topicPath, IBytes data, ITopicUpdaterUpdateCallback callback)
        {
            // Every check runs before any conversion, so a null argument throws
            // ArgumentNullException and UpdateBytes is never reached.
            if (topicPath == null)
            {
                throw new ArgumentNullException(nameof(topicPath));
            }

            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The callback is passed as the context and the shared adapter as the callback, so the
            // subclass sees the same shape of call as from the overload that takes a context.
            UpdateBytes(topicPath, Bytes.FromBytes(data), callback, UPDATE_CALLBACK_ADAPTER);
        }

        /// <summary>
        /// Unlike topicPath, data and callback, the context is not checked, so it may be null.
        /// </summary>
        public void Update<TContext>(string topicPath, IBytes data, TContext context,
            ITopicUpdaterUpdateContextCallback<TContext> callback)
        {
            if (topicPath == null)
            {
                throw new ArgumentNullException(nameof(topicPath));
            }

            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            UpdateBytes(topicPath, Bytes.FromBytes(data), context, callback);
        }

        /// <summary>
        /// Both string overloads throw at once, without checking their arguments, so a null
        /// topicPath still gives NotSupportedException.
        /// </summary>
        public void Update(string topicPath, string content, ITopicUpdaterUpdateCallback callback)
        {
            throw new NotSupportedException("Updating SINGLE_VALUE topics is no longer supported.");
        }

        public void Update<TContext>(string topicPath, string content, TContext context,
            ITopicUpdaterUpdateContextCallback<TContext> callback)
        {
            throw new NotSupportedException("Updating SINGLE_VALUE topics is no longer supported.");
        }
        /// <summary>
        /// Each subclass decides how values of the given data type are turned into updates.
        /// </summary>
        protected abstract IValueUpdater<TValue> CreateValueUpdater<TValue>(
            IDataType<TValue> dataType, ITopicSelectorParser topicSelectorParser);
    }
}
