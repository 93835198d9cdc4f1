/*
 * Encodes topic properties as a 32-bit entry count followed, for each entry, by the key as one
 * byte and its value as a string. Reading rebuilds a fresh map from that layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    /// <summary>
    /// Serialiser for topic properties.
    /// </summary>
    internal class TopicPropertiesSerialiser : AbstractSerialiser<TopicProperties>
    {
        public override void Write(Stream output, TopicProperties value)
        {
            EncodedDataCodec.WriteInt32(output, value.PropertyMap.Count);
            foreach (KeyValuePair<TopicPropertyKey, string> pair in value.PropertyMap)
            {
                // The key is narrowed to one byte, so only keys whose numeric value fits in a byte
                // round-trip.
                EncodedDataCodec.WriteByte(output, (byte)pair.Key);
                EncodedDataCodec.WriteString(output, pair.Value);
            }
        }

        protected override TopicProperties ReadUnchecked(Stream input)
        {
            int propertyCount = EncodedDataCodec.ReadInt32(input);
            Dictionary<TopicPropertyKey, string> propertyMap = new Dictionary<TopicPropertyKey, string>();
            for (int index = 0; index < propertyCount; index++)
            {
                byte propertyTypeByte = EncodedDataCodec.ReadByte(input);
                TopicPropertyKey propertyType;
                // The byte is turned into decimal text, so 7 becomes "7", and parsed by
                // Enum.TryParse as a numeric enum value. A failed parse throws
                // InvalidOperationException.
                if (!Enum.TryParse(propertyTypeByte.ToString(), out propertyType))
                {
                    throw new InvalidOperationException(string.Format("Value {0} is not supported.", propertyTypeByte));
                }

                // A repeated key makes Dictionary.Add throw ArgumentException.
                propertyMap.Add(propertyType, EncodedDataCodec.ReadString(input));
            }

            return new TopicProperties(propertyMap);
        }
    }
}
