using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    ///     Represents the cached state keyed by topic path.
    /// </summary>
    internal interface ITopicCacheEntry
    {
        /// <summary>
        ///     Gets the topic path.
        /// </summary>
        string TopicPath { get; }

        /// <summary>
        ///     Notify all streams and fallback streams of the subscription.
        /// </summary>
        /// <param name="fallbackStreams">The streams that always receive value updates.</param>
        /// <param name="onClosedStream">The callback on closed stream.</param>
        /// <param name="onClosedFallbackStream">The callback on closed fallback stream.</param>
        void NotifyInitialStreamsOfSubscription(IEnumerable<IStreamProxy> fallbackStreams,
            Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream);

        /// <summary>
        ///     Notify a fallback stream of the subscription
        /// </summary>
        /// <param name="fallbackStream">The stream to be notified.</param>
        /// <param name="onClosedFallbackStream">The callback on closed fallback stream.</param>
        void NotifyFallbackSubscription(IStreamProxy fallbackStream, Action<IStreamProxy> onClosedFallbackStream);

        /// <summary>
        ///     Notify all streams and fallback streams of the unsubscription.
        /// </summary>
        /// <param name="reason">The reason for the unsubscription.</param>
        /// <param name="fallbackStreams">The streams that always receive value updates.</param>
        /// <param name="onClosedStream">The callback on closed stream.</param>
        /// <param name="onClosedFallbackStream">The callback on closed fallback stream.</param>
        void NotifyStreamsOfUnsubscription(
            TopicUnsubscribeReason reason,
            IEnumerable<IStreamProxy> fallbackStreams,
            Action<IStreamProxy> onClosedStream,
            Action<IStreamProxy> onClosedFallbackStream);

        /// <summary>
        ///     Set the value to be associated with the entry.
        /// </summary>
        /// <param name="data">The value data.</param>
        /// <param name="fallbackStreams">The streams that always receive value updates.</param>
        /// <param name="onClosedStream">The callback on closed stream.</param>
        /// <param name="onClosedFallbackStream">The callback on closed fallback stream.</param>
        void HandleValue(
            IBytes data, 
            IEnumerable<IStreamProxy> fallbackStreams,
            Action<IStreamProxy> onClosedStream,
            Action<IStreamProxy> onClosedFallbackStream);

        /// <summary>
        ///     Apply a delta (received for delta streams only) to the entry.
        /// </summary>
        /// <param name="data">The delta data.</param>
        /// <param name="fallbackStreams">The streams that always receive value updates.</param>
        /// <param name="onClosedStream">The callback on closed stream.</param>
        /// <param name="onClosedFallbackStream">The callback on closed fallback stream.</param>
        void HandleDelta(
            IBytes data, 
            IEnumerable<IStreamProxy> fallbackStreams,
            Action<IStreamProxy> onClosedStream,
            Action<IStreamProxy> onClosedFallbackStream);

        /// <summary>
        /// Adds a given stream and notifies it of the current state.
        /// </summary>
        /// <param name="streamProxy">The newly created stream proxy.</param>
        /// <param name="fallbackStreams">The fallback streams.</param>
        /// <param name="onClosedStream">The callback on closed stream.</param>
        /// <param name="onClosedFallbackStream">The callback on closed fallback stream.</param>
        void AddStream(
            IStreamProxy streamProxy,
            IEnumerable<IStreamProxy> fallbackStreams,
            Action<IStreamProxy> onClosedStream,
            Action<IStreamProxy> onClosedFallbackStream);

        /// <summary>
        ///     Close and removes all the active stream(s) in the entry based on the predicate.
        /// </summary>
        /// <param name="predicate">The delegate that defines the conditions for streams to be closed and removed.</param>
        /// <param name="fallbackStreams">The streams that always receive value updates.</param>
        /// <param name="onClosedFallbackStream">The callback on closed fallback stream.</param>
        void RemoveStream(
            Predicate<IStreamProxy> predicate,
            IEnumerable<IStreamProxy> fallbackStreams,
            Action<IStreamProxy> onClosedFallbackStream);
    }
}
