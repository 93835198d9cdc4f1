using System;
using System.Collections;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// A <see cref="TopicCacheEntry" /> in which there is no conversion between value and
    /// delta types. Instead these are propagated in raw format to all subscribed recipients.
    /// </summary>
    /// <remarks>In this case all streams in the route must require raw streams.</remarks>
    internal sealed class NoConversionTopicCacheEntry : TopicCacheEntry
    {
        /// <summary>
        /// Returns true if this stream is compatible with this topic cache entry.
        /// I.e. whether or not this stream will receive updates on this topic cache entry.
        /// </summary>
        /// <param name="streamProxy">The stream in question</param>
        private static bool IsCompatibleStream(IStreamProxy streamProxy)
        {
            // Streams that are not value streams are always kept.
            var valueStreamProxy = streamProxy as ValueStreamProxy;
            return valueStreamProxy == null
                || IsCompatibleStream(valueStreamProxy);
        }

        private static bool IsCompatibleStream(ValueStreamProxy streamProxy)
        {
            // Only raw byte subscribers fit, because this entry passes the received bytes through
            // without conversion.
            return typeof(IBytes) == streamProxy.ValueType
                   || typeof(IInternalBytes) == streamProxy.ValueType;
        }

        /// <inheritdoc />
        /// <remarks>Since we are a no-conversion entry, we never need to record the current value.</remarks>
        /// <seealso cref="TopicCacheEntry" />
        protected override IBytes CurrentValue
        {
            get
            {
                // No value is kept, so subscribers are always given a null old value.
                return null;
            }
        }
    
        /// <summary>
        /// Instantiates a new <see cref="NoConversionTopicCacheEntry" />.
        /// </summary>
        /// <param name="topicPath">The path that this entry represents</param>
        /// <param name="topicSpecification">
        /// The <see cref="ITopicSpecification" /> for the topic on which this entry is held
        /// </param>
        /// <param name="unfilteredProxies">The streams associated with this route</param>
        public NoConversionTopicCacheEntry(
            string topicPath,
            ITopicSpecification topicSpecification,
            IEnumerable<IStreamProxy> unfilteredProxies)
            : base(
                topicPath,
                topicSpecification,
                unfilteredProxies
                    .Where(IsCompatibleStream))
        {
        }

        /// <inheritdoc />
        /// <seealso cref="TopicCacheEntry" />
        public override void HandleValue(IBytes data, IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream)
        {
            // The received bytes are passed unchanged as the new value, with no old value.
            NotifyValue(data, null, data, fallbackStreams, onClosedStream, onClosedFallbackStream);
        }

        /// <inheritdoc />
        /// <seealso cref="TopicCacheEntry" />
        public override void HandleDelta(IBytes data, IEnumerable<IStreamProxy> fallbackStreams, Action<IStreamProxy> onClosedStream, Action<IStreamProxy> onClosedFallbackStream)
        {
            // No parsed delta or old value exists here; the raw delta bytes double as the new
            // value.
            NotifyDelta(data, null, null, data, fallbackStreams, onClosedStream, onClosedFallbackStream);
        }

        /// <summary>
        /// Returns true if <see cref="ValueStreamProxy"/> is compatible with this entry,
        /// i.e. if it can be sent data transcoded to the <see cref="ValueStreamProxy.ValueType"/>.
        /// </summary>
        /// <param name="streamProxy">The stream proxy to check for compatiblity against.</param>
        /// <param name="spcification">The topic specification of this entry's topic.</param>
        /// <returns><c>true</c> if <paramref name="streamProxy"/> is compatible with this entry.</returns>
        protected override bool IsCompatibleStream(ValueStreamProxy streamProxy, ITopicSpecification spcification)
        {
            return IsCompatibleStream(streamProxy);
        }

        /// <inheritdoc />
        /// <seealso cref="TopicCacheEntry" />
        protected override void ValueStreamOnValue(ValueStreamProxy streamProxy, string topicPath, ITopicSpecification specification, IBytes oldValue, IBytes newValue)
        {
            streamProxy.OnValue(topicPath, specification, oldValue, newValue);
        }

        /// <inheritdoc />
        /// <seealso cref="TopicCacheEntry" />
        protected override void ValueStreamOnDelta(ValueStreamProxy streamProxy, string topicPath, ITopicSpecification specification, IBinaryDelta delta, IBytes oldValue, IBytes newValue)
        {
            streamProxy.OnDelta(topicPath, specification, delta, oldValue, newValue);
        }
    }
}
