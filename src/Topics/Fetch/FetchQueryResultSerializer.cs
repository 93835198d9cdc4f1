/*
 * Converts a FetchQueryResult to and from a stream. The layout is the count of property maps, then
 * each map, then the topic results through the injected per-result serializer, then a one-byte
 * more-results flag. Write and ReadUnchecked must keep this same order, because the fields are
 * read back in the order they were written.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Fetch
{
    internal sealed class FetchQueryResultSerializer : AbstractSerializer<FetchQueryResult>
    {
        /// <summary>
        /// Encodes and decodes every element of the results collection, in both directions.
        /// </summary>
        private readonly ISerializer<FetchTopicResult> topicResultSerialiser;

        public FetchQueryResultSerializer(ISerializer<FetchTopicResult> topicResultSerialiser)
        {
            this.topicResultSerialiser = topicResultSerialiser;
        }

        public override void Write(Stream output, FetchQueryResult value)
        {
            EncodedDataCodec.WriteInt32(output, value.Properties.Count);
            foreach (var p in value.Properties)
            {
                WriteStringMap(output, p);
            }
            
            WriteCollection(output, topicResultSerialiser, value.Results.ToList());
            EncodedDataCodec.WriteByte(output, value.HasMore ? (byte) 0x01 : (byte) 0x00);
        }

        protected override FetchQueryResult ReadUnchecked(Stream input)
        {
            int propertyCount = EncodedDataCodec.ReadInt32(input);
            var properties = new List<ReadOnlyDictionary<string, string>>(propertyCount);
            for (int i = 0; i < propertyCount; i++)
            {
                // Each map is wrapped read-only, and a list of these fits the result's read-only
                // list of read-only maps.
                properties.Add(new ReadOnlyDictionary<string, string>(ReadStringMap(input)));
            }
            
            var topicResults = ReadList(input, topicResultSerialiser);
            // Only 0x01 reads as true; any other byte means no more results.
            bool hasMore = EncodedDataCodec.ReadByte(input) == 0x01;
            return new FetchQueryResult(properties, topicResults, hasMore);
        }
    }
}
