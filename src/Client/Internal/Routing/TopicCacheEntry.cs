using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// Base class for an entry in the topic cache.
    /// </summary>
    internal abstract class TopicCacheEntry : ITopicCacheEntry
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="topicSpecification">The topic specification.</param>
        /// <param name="streamProxies">Initial stream proxies.</param>
        protected TopicCacheEntry(string topicPath, ITopicSpecification topicSpecification, IEnumerable<IStreamProxy> streamProxies)
        {
            // The initial proxies are copied into an immutable collection; all later changes
            // replace the whole reference rather than mutating it.
            this.topic_path = topicPath;
            this.topic_specification = topicSpecification;
            this.stream_proxies = ImmutableStreamProxyCollection.CreateRange(streamProxies);
        }

        /// <summary>
        /// Get the current value of the topic.
        /// </summary>
        protected abstract IBytes CurrentValue { get; }

        /// <summary>
        /// Notify streams of a topic subscription.
        /// </summary>
        /// <param name="fallbackStreams">Fallback streams that should be notified if there are no registered streams for this topic.</param>
        /// <param name="onClosedStream">Callback that is invoked when a stream is closed.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when a fallback stream is closed.</param>
        public void NotifyInitialStreamsOfSubscription(IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream) =>
            InvokeStreams(
                fallbackStreams, 
                onClosedStream, 
                onClosedFallbackStream, 
                x => x.OnSubscription(topic_path, topic_specification));

        /// <summary>
        /// Notify a specific fallback stream of a topic subscription.
        /// </summary>
        /// <param name="fallbackStream">Fallback stream that should be notified.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when the fallback stream is closed.</param>
        public void NotifyFallbackSubscription(IStreamProxy fallbackStream, Action<IStreamProxy> onClosedFallbackStream)
        {
            // A fallback stream is notified only while the topic has no streams of its own, so a
            // topic never reports to both sets at once.
            if (UseFallbackStreams && IsCompatibleStream(fallbackStream))
            {
                NotifySubscription(fallbackStream);
                // A stream that closed itself while handling the notification is reported at once
                // through the callback.
                CheckClosed(fallbackStream, onClosedFallbackStream);
            }
        }

        /// <summary>
        /// Notify streams of a topic unsubscription.
        /// </summary>
        /// <param name="reason">The unsubscription reason.</param>
        /// <param name="fallbackStreams">Fallback streams that should be notified if there are no registered streams for this topic.</param>
        /// <param name="onClosedStream">Callback that is invoked when a stream is closed.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when a fallback stream is closed.</param>
        public void NotifyStreamsOfUnsubscription(TopicUnsubscribeReason reason, IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream) =>
            InvokeStreams(
                fallbackStreams,
                onClosedStream,
                onClosedFallbackStream,
                x => x.OnUnsubscription(topic_path, topic_specification, reason));

        /// <summary>
        /// Notify a stream of a subcription to this topic and deliver the current value
        /// if the current value is known.
        /// </summary>
        /// <param name="stream">The stream to notify.</param>
        private void NotifySubscription(IStreamProxy stream)
        {
            // The subscription event always comes before the initial value, so a handler sees the
            // topic before any data.
            stream.OnSubscription(topic_path, topic_specification);
            IBytes currentValue = CurrentValue;
            // A null CurrentValue means no value has arrived yet; the stream then gets only the
            // subscription event.
            if (currentValue != null)
            {
                // Deliver the current value only if the value is known
                switch (stream)
                {
                    case ValueStreamProxy valueStreamProxy:
                        ValueStreamOnValue(valueStreamProxy, topic_path, topic_specification, null, currentValue);
                        break;
                }
            }
        }

        /// <summary>
        /// Invoke a callback on current streams.
        /// </summary>
        /// <param name="fallbackStreams">Fallback streams that should be invoked if there are no registered streams for this topic.</param>
        /// <param name="onClosedStream">Callback that is invoked when a stream is closed.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when a fallback stream is closed.</param>
        /// <param name="onAction">Callback to invoke for the streams.</param>
        private void InvokeStreams(IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream, Action<IStreamProxy> onAction)
        {
            // With no registered streams, only compatible fallback streams are invoked, and the
            // entry's own collection is left untouched.
            if (UseFallbackStreams)
            {
                InvokeCompatibleFallbackStreams(fallbackStreams, onClosedFallbackStream, onAction);
                return;
            }

            bool isClosedStreams = false;
            // The loop iterates over the snapshot read at the start; a concurrent Add or Remove
            // swaps the field but does not disturb this enumeration.
            foreach (var streamProxy in stream_proxies)
            {
                onAction(streamProxy);
                // Closed streams are reported immediately, and pruning is deferred until after the
                // loop so the snapshot is never altered mid-iteration.
                isClosedStreams |= CheckClosed(streamProxy, onClosedStream);
            }
            if (isClosedStreams)
            {
                var spinWait = new SpinWait();
                // This is a lock-free compare-and-swap retry. The loop ends when no closed proxies
                // remain, because Without returned the same instance, or when the swap succeeds
                // against an unchanged field; otherwise it re-reads and tries again.
                for (;;)
                {
                    var oldStreamProxies = stream_proxies;
                    var newStreamProxies = oldStreamProxies.Without(x => x.IsClosed);
                    if (newStreamProxies == oldStreamProxies)
                    {
                        break;
                    }

                    if (Interlocked.CompareExchange(ref stream_proxies, newStreamProxies, oldStreamProxies) == oldStreamProxies)
                    {
                        break;
                    }

                    spinWait.SpinOnce();
                }
            }
        }

        /// <summary>
        /// Invoke a callback on compatible fallback streams.
        /// </summary>
        /// <param name="streamProxies">Fallback streams.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when a fallback stream is closed.</param>
        /// <param name="onAction">Callback to invoke for each fallback stream.</param>
        private void InvokeCompatibleFallbackStreams(IEnumerable<IStreamProxy> streamProxies, Action<IStreamProxy> onClosedFallbackStream, Action<IStreamProxy> onAction)
        {
            // Each fallback stream is filtered per topic, since the same set of fallback streams
            // serves every topic.
            foreach (IStreamProxy proxy in streamProxies)
            {
                if (IsCompatibleStream(proxy))
                {
                    onAction(proxy);
                    CheckClosed(proxy, onClosedFallbackStream);
                }
            }
        }

        /// <summary>
        /// Determine if a stream is compatible with this topic.
        /// </summary>
        /// <param name="streamProxy">Stream proxy.</param>
        /// <returns><c>true</c> if the stream is compatible; <c>false</c> otherwise.</returns>
        private bool IsCompatibleStream(IStreamProxy streamProxy)
        {
            // Only value stream proxies have a type-dependent compatibility check; all other proxy
            // kinds are treated as compatible.
            switch (streamProxy)
            {
                case ValueStreamProxy valueStreamProxy:
                    return IsCompatibleStream(valueStreamProxy, topic_specification);
            }
            return true;
        }

        /// <summary>
        /// Notify Value.
        /// </summary>
        /// <param name="data">Ignored.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        /// <param name="fallbackStreams">Fallback streams that should be delivered the value if there are no registered streams for this topic.</param>
        /// <param name="onClosedStream">Callback that is invoked when a stream is closed.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when a fallback stream is closed.</param>
        protected void NotifyValue(IBytes data, IBytes oldValue, IBytes newValue, IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream) =>
            InvokeStreams(
                fallbackStreams,
                onClosedStream,
                onClosedFallbackStream,
                x =>
                {
                    // Streams that are not value stream proxies get no value events; the action
                    // does nothing for them.
                    switch (x)
                    {
                        case ValueStreamProxy proxy:
                            ValueStreamOnValue(proxy, topic_path, topic_specification, oldValue, newValue);
                            break;
                    }
                });

        /// <summary>
        /// Notify Delta.
        /// </summary>
        /// <param name="data">New data.</param>
        /// <param name="delta">Delta</param>
        /// <param name="oldValue">Old data.</param>
        /// <param name="newValue">New data patched with delta.</param>
        /// <param name="fallbackStreams">Fallback streams that should be delivered the value if there are no registered streams for this topic.</param>
        /// <param name="onClosedStream">Callback that is invoked when a stream is closed.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when a fallback stream is closed.</param>
        protected void NotifyDelta(IBytes data, IBinaryDelta delta, IBytes oldValue, IBytes newValue, IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream) =>
            InvokeStreams(
                fallbackStreams,
                onClosedStream,
                onClosedFallbackStream,
                x =>
                {
                    // Deltas are delivered only to value stream proxies, together with the old and
                    // new values the subclass has worked out.
                    switch (x)
                    {
                        case ValueStreamProxy proxy:
                            ValueStreamOnDelta(proxy, topic_path, topic_specification, delta, oldValue, newValue);
                            break;
                    }
                });

        /// <summary>
        /// Notify Error.
        /// </summary>
        /// <param name="fallbackStreams">Fallback streams that should be notified if there are no registered streams for this topic.</param>
        /// <param name="onClosedStream">Callback that is invoked when a stream is closed.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when a fallback stream is closed.</param>
        /// <param name="reason">The error.</param>
        protected void NotifyError(IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream, ErrorReason reason) =>
            InvokeStreams(
                fallbackStreams,
                onClosedStream,
                onClosedFallbackStream,
                x => x.OnError(reason));

        /// <summary>
        /// Add a stream to this entry.
        /// </summary>
        /// <param name="streamProxy">Stream proxy to add.</param>
        /// <param name="fallbackStreams">Fallback streams that should be notified if this is the first registered stream.</param>
        /// <param name="onClosedStream">Callback that is invoked when the stream is closed.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when a fallback stream is closed.</param>
        public void AddStream(IStreamProxy streamProxy, IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream)
        {
            // An incompatible stream is ignored silently: it is neither added nor notified.
            if (!IsCompatibleStream(streamProxy))
            {
                return;
            }

            // The first registered stream takes over from the fallback streams. They are told,
            // with STREAM_CHANGE, that they are unsubscribed from this topic before the new stream
            // joins.
            if (UseFallbackStreams)
            {
                InvokeCompatibleFallbackStreams(fallbackStreams, onClosedFallbackStream, x => x.OnUnsubscription(topic_path, topic_specification, TopicUnsubscribeReason.STREAM_CHANGE));
            }

            var spinWait = new SpinWait();
            for (;;)
            {
                var oldStreamProxies = stream_proxies;
                // If With returns the same instance, nothing is added and nothing is notified, so
                // adding a stream twice has no effect.
                var newStreamProxies = oldStreamProxies.With(streamProxy);
                if (newStreamProxies == oldStreamProxies)
                {
                    break;
                }

                if (Interlocked.CompareExchange(ref stream_proxies, newStreamProxies, oldStreamProxies) == oldStreamProxies)
                {
                    // Notification happens only after the swap succeeds, so the stream is told
                    // about the subscription once, even when the swap had to be retried.
                    NotifySubscription(streamProxy);
                    if (CheckClosed(streamProxy, onClosedStream))
                    {
                        // A stream that closed during its own subscription callback is removed
                        // again, with the same compare-and-swap retry, so a closed proxy does not
                        // stay registered.
                        for (;;)
                        {
                            oldStreamProxies = stream_proxies;
                            newStreamProxies = oldStreamProxies.Without(x => x == streamProxy);
                            if (newStreamProxies == oldStreamProxies)
                            {
                                break;
                            }

                            if (Interlocked.CompareExchange(ref stream_proxies, newStreamProxies, oldStreamProxies) == oldStreamProxies)
                            {
                                break;
                            }

                            spinWait.SpinOnce();
                        }
                    }
                    break;
                }

                spinWait.SpinOnce();
            }
        }

        /// <summary>
        /// Remove stream.
        /// </summary>
        /// <param name="predicate">Filter.</param>
        /// <param name="fallbackStreams">Fallback streams that should be notified if this was the last registered stream for this topic.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when a fallback stream is closed.</param>
        public void RemoveStream(Predicate<IStreamProxy> predicate, IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedFallbackStream)
        {
            // While fallback streams are in use the entry has no streams of its own, so there is
            // nothing to remove.
            if (UseFallbackStreams)
            {
                return;
            }

            var spinWait = new SpinWait();
            for (;;)
            {
                var oldStreamProxies = stream_proxies;
                var newStreamProxies = oldStreamProxies.Without(predicate);
                if (newStreamProxies == oldStreamProxies)
                {
                    break;
                }

                if (Interlocked.CompareExchange(ref stream_proxies, newStreamProxies, oldStreamProxies) == oldStreamProxies)
                {
                    // When the last registered stream has just been removed, the compatible
                    // fallback streams are resubscribed and given the current value, reversing the
                    // hand-over made in AddStream.
                    if (UseFallbackStreams)
                    {
                        InvokeCompatibleFallbackStreams(fallbackStreams, onClosedFallbackStream, NotifySubscription);
                    }
                    break;
                }

                spinWait.SpinOnce();
            }
        }

        /// <summary>
        /// The topic path.
        /// </summary>
        public string TopicPath => topic_path;

        /// <summary>
        /// Indicate if there are no registered streams for the topic.
        /// </summary>
        private bool UseFallbackStreams => this.stream_proxies.IsEmpty;

        /// <summary>
        /// Check if a stream is closed and if so invoke the callback.
        /// </summary>
        /// <param name="proxy">Proxy stream to check.</param>
        /// <param name="onClosed">Callback to invoke if the stream is closed.</param>
        /// <returns><c>true</c> if the stream is closed; <c>false</c> otherwise.</returns>
        private bool CheckClosed(IStreamProxy proxy, Action<IStreamProxy> onClosed)
        {
            // A closed proxy is passed to the owner's callback, which decides how the stream is
            // removed from elsewhere.
            if (proxy.IsClosed)
            {
                onClosed(proxy);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determine if the given stream should receive the provided topic update.
        /// </summary>
        /// <param name="streamProxy">Registered stream.</param>
        /// <param name="spcification">Topic update's specification.</param>
        /// <returns><c>true</c> if the update should be delivered to the given stream; <c>false</c> otherwise.</returns>
        protected abstract bool IsCompatibleStream(ValueStreamProxy streamProxy, ITopicSpecification spcification);

        /// <summary>
        /// Process <c>OnValue event</c>.
        /// </summary>
        /// <param name="streamProxy">The value stream proxy.</param>
        /// <param name="topicPath">Topic path the event was received on.</param>
        /// <param name="specification">Topic specification.</param>
        /// <param name="oldValue">Old/previous value.</param>
        /// <param name="newValue">New/current value.</param>
        protected abstract void ValueStreamOnValue(ValueStreamProxy streamProxy, string topicPath, ITopicSpecification specification, IBytes oldValue, IBytes newValue);

        /// <summary>
        /// Process <c>OnDelta event</c>.
        /// </summary>
        /// <param name="streamProxy">The value stream proxy.</param>
        /// <param name="topicPath">Topic path the event was received on.</param>
        /// <param name="specification">Topic specification.</param>
        /// <param name="delta">delta</param>
        /// <param name="oldValue">Old/previous value.</param>
        /// <param name="newValue">New/current value.</param>
        protected abstract void ValueStreamOnDelta(ValueStreamProxy streamProxy, string topicPath, ITopicSpecification specification, IBinaryDelta delta, IBytes oldValue, IBytes newValue);

        /// <summary>
        /// Handle value update from server.
        /// </summary>
        /// <param name="data">Value data.</param>
        /// <param name="fallbackStreams">Fallback streams that should be delivered the value if there are no registered streams for this topic.</param>
        /// <param name="onClosedStream">Callback that is invoked when a stream is closed.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when a fallback stream is closed.</param>
        public abstract void HandleValue(IBytes data, IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream);

        /// <summary>
        /// Process delta update from server.
        /// </summary>
        /// <param name="data">Delta data.</param>
        /// <param name="fallbackStreams">Fallback streams that should be delivered the value if there are no registered streams for this topic.</param>
        /// <param name="onClosedStream">Callback that is invoked when a stream is closed.</param>
        /// <param name="onClosedFallbackStream">Callback that is invoked when a fallback stream is closed.</param>
        public abstract void HandleDelta(IBytes data, IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream);

        #region Object Overrides

        /// <summary>
        /// String representation.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(128);
            builder.Append(topic_path);
            builder.Append(" ");
            builder.Append(topic_specification);
            builder.Append(" -> ");
            builder.Append(stream_proxies.Count);
            builder.Append(" stream(s)");
            return builder.ToString();
        }

        #endregion

        private readonly string topic_path;
        private readonly ITopicSpecification topic_specification;
        /// <summary>
        /// Not readonly because it is swapped as a whole with Interlocked.CompareExchange; every
        /// writer must go through a compare-and-swap loop so that concurrent updates are not lost.
        /// </summary>
        private ImmutableStreamProxyCollection stream_proxies;
    }
}
