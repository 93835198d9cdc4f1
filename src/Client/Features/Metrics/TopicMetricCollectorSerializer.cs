/*
 * Encodes a topic metric collector as a fixed sequence: name, export flag byte, group limit, topic
 * selector, type grouping byte, view grouping byte and path part count. Reading must use exactly
 * the same order as writing. Decoding goes through the TopicMetricCollector constructor, so wire
 * data with a group limit below one or a negative part count raises an exception instead of
 * producing a collector.
 */
using System.IO;
using EvteNex.ClientInterface.Services;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// Implements a serializer for <see cref="ITopicMetricCollector"/>
	/// </summary>
	/// <seealso cref="AbstractSerializer{ITopicMetricCollector}"/>
	internal sealed class TopicMetricCollectorSerializer : AbstractSerializer<ITopicMetricCollector>
	{
		protected override ITopicMetricCollector ReadUnchecked(Stream input)
		{
			var name = EncodedDataCodec.ReadString(input);
			// Only a byte of 1 reads as true; any other value reads as false.
			var exportsToPrometheus = EncodedDataCodec.ReadByte(input) == 1;
			var maximumGroups = EncodedDataCodec.ReadInt32(input);
			var topicSelector = EncodedDataCodec.ReadString(input);
			var groupsByTopicType = EncodedDataCodec.ReadByte(input) == 1;
			// On the wire the view flag comes before the path part count, while the constructor
			// takes them in the opposite order, so the arguments below are placed by name.
			var groupsByTopicView = EncodedDataCodec.ReadByte(input) == 1;
			var groupByPathPrefixParts = EncodedDataCodec.ReadInt32(input);
			return new TopicMetricCollector(name, exportsToPrometheus, maximumGroups,
				topicSelector, groupsByTopicType, groupByPathPrefixParts, groupsByTopicView);
		}

		public override void Write(Stream output, ITopicMetricCollector value)
		{
			EncodedDataCodec.WriteString(output, value.Name);
			// Booleans are written as 1 or 0, matching the equal-to-1 test used when reading.
			EncodedDataCodec.WriteByte(output, (byte) (value.ExportsToPrometheus ? 1 : 0));
			EncodedDataCodec.WriteInt32(output, value.MaximumGroups);
			EncodedDataCodec.WriteString(output, value.TopicSelector);
			EncodedDataCodec.WriteByte(output, (byte) (value.GroupsByTopicType ? 1 : 0));
			EncodedDataCodec.WriteByte(output, (byte) (value.GroupsByTopicView ? 1 : 0));
			EncodedDataCodec.WriteInt32(output, value.GroupByPathPrefixParts);
		}
	}
}
