/*
 * Serves as the updater handed to an active update source. It sends full values and deltas for
 * topics through the shared dispatcher, tagged with the conversation ID of the source's
 * registration. After Cancel, both update paths report INVALID_UPDATER to the callback instead of
 * dispatching, and the value cache is cleared. CreateValueUpdater builds typed updaters that route
 * back into this instance's byte methods.
 */
using EvteNex.ClientInterface.Client.Features.Control;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.TopicSelectors;
using System;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal class UpdateSourceUpdater : AbstractUpdater, ICancellableUpdater
    {
        private readonly ITopicUpdateValueCache valueCache;
        private readonly IUpdateSourceDispatcher dispatcher;
        private readonly ConversationId conversationId;
        /// <summary>
        /// Declared volatile, so a Cancel on one thread is seen by update calls on other threads
        /// without a lock.
        /// </summary>
        private volatile bool isClosed;

        public bool IsClosed
        {
            get { return isClosed; }
        }

        public UpdateSourceUpdater(ConversationId cid, IUpdateSourceDispatcher dispatcher,
            IDataTypes dataTypes, ITopicSelectorParser topicSelectorParser)
            : base(dataTypes, topicSelectorParser)
        {
            conversationId = cid;
            this.dispatcher = dispatcher;
            valueCache = new TopicUpdateValueCache();
        }

        public override void UpdateBytes<TContext>(string topicPath, IInternalBytes value, TContext context,
            ITopicUpdaterUpdateContextCallback<TContext> callback)
        {
            // A closed updater fails the callback at once with INVALID_UPDATER, and nothing is
            // sent to the dispatcher.
            if (IsClosed)
            {
                callback.OnError(context, TopicUpdaterErrorReason.INVALID_UPDATER);
                return;
            }
            dispatcher.Set(conversationId, topicPath, value, context, callback);
        }

        public override void ApplyDelta<TContext>(string topicPath, IInternalBytes delta, TContext context,
            ITopicUpdaterUpdateContextCallback<TContext> callback)
        {
            if (IsClosed)
            {
                callback.OnError(context, TopicUpdaterErrorReason.INVALID_UPDATER);
                return;
            }
            dispatcher.DeltaUpdate(conversationId, topicPath, delta, context, callback);
        }

        public void Cancel()
        {
            // The cache is cleared as well, so a canceled updater keeps no earlier values.
            valueCache.Clear();
            isClosed = true;
        }

        protected override IValueUpdater<TValue> CreateValueUpdater<TValue>(IDataType<TValue> dataType,
            ITopicSelectorParser topicSelectorParser)
        {
            // A data type without binary delta support throws InvalidOperationException. That is
            // turned into null, which selects the updater that sends only full values.
            IDeltaType<TValue, IBinaryDelta> GetBinaryDeltaType()
            {
                try
                {
                    return dataType.DeltaType<IBinaryDelta>();
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }

            var deltaType = GetBinaryDeltaType();
            // Both choices take this instance as their byte updater, so their sends pass the
            // closed check above. The delta variant also shares valueCache, which Cancel clears.
            return deltaType != null
                ? new UniversalValueUpdaterWithDeltas<TValue>(dataType, deltaType, this, valueCache, topicSelectorParser)
                : new UniversalValueUpdater<TValue>(dataType, this);
        }
    }
}
