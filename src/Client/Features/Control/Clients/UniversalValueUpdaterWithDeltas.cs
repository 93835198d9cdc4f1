/*
 * Updates topics with values of one data type and keeps a cache of the last value sent for each
 * topic path, so the next update can be sent as a binary delta against it. Under one lock, Update
 * reads the cached value, chooses between sending nothing, a delta or the full value, sends it,
 * and stores the new value. Cached values can be removed by exact path or by topic selector.
 */
using System;
using System.IO;
using NLog;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.TopicSelectors;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients {
    /// <summary>
    /// A value updater that caches the last value sent for each topic and
    /// sends a binary delta instead of the full value when that is cheaper.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class UniversalValueUpdaterWithDeltas<TValue> : UniversalValueUpdater<TValue> {

        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        private readonly ITopicSelectorParser topicSelectorParser;
        private readonly ITopicUpdateValueCache valueCache;
        private readonly IDeltaType<TValue, IBinaryDelta> binaryDeltaType;
        private readonly object cacheUpdateLock = new object();

        public UniversalValueUpdaterWithDeltas(
                IDataType<TValue> dataType, IDeltaType<TValue, IBinaryDelta> deltaType,
                IBytesUpdater bytesUpdater, ITopicUpdateValueCache valueCache,
                ITopicSelectorParser topicSelectorParser)
            : base(dataType, bytesUpdater) {

            binaryDeltaType = deltaType;
            this.valueCache = valueCache;
            this.topicSelectorParser = topicSelectorParser;
        }

        public override void Update<TContext>(
                string topicPath, TValue value, TContext context,
                ITopicUpdaterUpdateContextCallback<TContext> callback) {

            if (topicPath == null) {
                throw new ArgumentNullException(nameof(topicPath));
            }

            if (callback == null) {
                throw new ArgumentNullException(nameof(callback));
            }

            // The lock keeps the cache read, the send and the cache write together for this
            // updater, so two updates to one topic cannot both diff against the same old value.
            lock (cacheUpdateLock) {
                TValue currentValue = GetCachedValue(topicPath);
                try {
                    // With no cached value, the full value is sent.
                    if (currentValue != null) {
                        IBinaryDelta delta = binaryDeltaType.Diff(currentValue, value);
                        // Identical values give the shared NoChange delta, so success is reported
                        // without sending anything or touching the cache.
                        if (ReferenceEquals(delta, binaryDeltaType.NoChange)) {
                            callback.OnSuccess(context);
                            return;
                        }

                        // A replacement delta means the diff was given up; control falls through
                        // to the full-value send below.
                        if (delta is ReplacementBinaryDelta) {
                            LOG.Debug("Delta calculation for topic '{0}' aborted due to complexity, will send full value", topicPath);
                        } else if (!binaryDeltaType.IsValueCheaper(currentValue, delta)) {
                            // Reached when IsValueCheaper is false, so the delta is sent, and the
                            // new value, not the delta, is cached.
                            Updater.ApplyDelta(topicPath, Bytes.FromBytes(binaryDeltaType.ToBytes(delta)), context, callback);
                            CacheValue(topicPath, currentValue, value);
                            return;
                        }
                    }

                    Updater.UpdateBytes(topicPath, ValueToInternalBytes(value), context, callback);
                    CacheValue(topicPath, currentValue, value);
                } catch (IOException e) {
                    // An IOException while diffing or encoding is rethrown as an ArgumentException
                    // that wraps it, still inside the lock.
                    throw new ArgumentException("Failure processing value {0} : {1}", value.ToString(), e);
                }
            }
        }

        public override TValue GetCachedValue(string topicPath) {
            if (topicPath == null) {
                throw new ArgumentNullException(nameof(topicPath));
            }

            return (TValue)valueCache.Get(topicPath);
        }

        public override void RemoveCachedValues(string topics) {
            if (topics == null) {
                throw new ArgumentNullException(nameof(topics));
            }

            RemoveCachedValues(topicSelectorParser.Parse(topics));
        }

        public override void RemoveCachedValues(ITopicSelector topics) {
            if (topics == null) {
                throw new ArgumentNullException(nameof(topics));
            }

            // A path selector removes only the entry for its path prefix; any other selector type
            // is passed to the cache to match.
            if (topics.Type == TopicSelectorType.PATH) {
                valueCache.Remove(topics.PathPrefix);
                return;
            }

            valueCache.Remove(topics);
        }

        private void CacheValue(string topicPath, TValue currentValue, TValue newValue) {
            // Put returns the value it replaced. If that is neither the value read at the start of
            // Update nor null, another writer changed the topic in between, and
            // InvalidOperationException is thrown after the update has already been sent.
            object previousValue = valueCache.Put(topicPath, newValue);
            if (!ReferenceEquals(previousValue, currentValue) && previousValue != null) {
                throw new InvalidOperationException("Concurrent modification of topic " + topicPath);
            }
        }
    }
}
