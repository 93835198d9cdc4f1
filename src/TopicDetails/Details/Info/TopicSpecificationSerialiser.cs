/*
 * Encodes a topic specification as a type byte, a 32-bit property count, and then that many key
 * and value strings. ReadUnchecked rebuilds a TopicSpecification from the same layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TopicDetails.Details.Info
{
    internal sealed class TopicSpecificationSerialiser : AbstractSerialiser<ITopicSpecification>
    {
        protected override ITopicSpecification ReadUnchecked(Stream input)
        {
            TopicType type;
            try
            {
                type = TopicTypeConverter.FromByte(EncodedDataCodec.ReadByte(input));
            }
            catch (ArgumentException e)
            {
                // An ArgumentException from the type lookup is rethrown as InvalidDataException,
                // so a bad type byte surfaces as a data error with the original kept as the inner
                // exception.
                throw new InvalidDataException(e.Message, e);
            }
            int propertiesCount = EncodedDataCodec.ReadInt32(input);
            var properties = new Dictionary<string, string>(propertiesCount);
            for (int i = 0; i < propertiesCount; i++)
            {
                // The key is read before the value because arguments evaluate left to right. A
                // repeated key makes Dictionary.Add throw ArgumentException, which is not
                // converted here.
                properties.Add(EncodedDataCodec.ReadString(input), EncodedDataCodec.ReadString(input));
            }

            return new TopicSpecification(type, properties);
        }

        public override void Write(Stream output, ITopicSpecification value)
        {
            output.WriteByte(TopicTypeConverter.ToByte(value.Type));
            EncodedDataCodec.WriteInt32(output, value.Properties.Count);
            foreach (var property in value.Properties)
            {
                EncodedDataCodec.WriteString(output, property.Key);
                EncodedDataCodec.WriteString(output, property.Value);
            }
        }
    }
}
