/*
 * Reads and writes a list of topic metric collectors as a collection, delegating each element to a
 * TopicMetricCollectorSerializer. The element serializer is required at construction so both
 * directions always have it.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Services;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// Serializer for <see cref="TopicMetricCollectorList"/>
	/// </summary>
	/// <seealso cref="AbstractSerializer{TopicMetricCollectorList}"/>
	internal sealed class TopicMetricCollectorListSerializer : AbstractSerializer<TopicMetricCollectorList>
	{
		private readonly TopicMetricCollectorSerializer topicMetricCollectorSerializer;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="topicMetricCollectorSerializer">A <see cref="TopicMetricCollectorSerializer"/></param>
		/// <exception cref="ArgumentNullException">If <paramref name="topicMetricCollectorSerializer"/> is null</exception>
		public TopicMetricCollectorListSerializer(TopicMetricCollectorSerializer topicMetricCollectorSerializer)
		{
			// Rejecting null here means a missing element serializer fails at construction rather
			// than on the first read or write.
			this.topicMetricCollectorSerializer = topicMetricCollectorSerializer ?? throw new ArgumentNullException("topicMetricCollectorSerializer");
		}

		public override void Write(Stream output, TopicMetricCollectorList value)
		{
			// Each collector is written by the element serializer in list order, and reading
			// preserves that order.
			this.WriteCollection(output, topicMetricCollectorSerializer, value.Collectors);
		}

		protected override TopicMetricCollectorList ReadUnchecked(Stream input)
		{
			// The decoded list becomes the Collectors that the list request returns to callers.
			return new TopicMetricCollectorList(this.ReadList(input, topicMetricCollectorSerializer));
		}
	}
}
