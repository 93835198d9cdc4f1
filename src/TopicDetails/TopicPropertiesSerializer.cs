/*
 * Writes TopicProperties as a 32-bit entry count followed by, for each entry, a key byte and a
 * value string. Reading goes back through a TopicPropertiesBuilder, which filters the entries.
 */
using System;
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TopicDetails
{
    internal sealed class TopicPropertiesSerializer : AbstractSerializer<TopicProperties>
    {
        public override void Write(Stream output, TopicProperties value)
        {
            EncodedDataCodec.WriteInt32(output, value.Properties.Count);
            foreach (var entry in value.Properties)
            {
                EncodedDataCodec.WriteByte(output, (byte) entry.Key);
                EncodedDataCodec.WriteString(output, entry.Value);
            }
        }

        protected override TopicProperties ReadUnchecked(Stream input)
        {
            int count = EncodedDataCodec.ReadInt32(input);
            var builder = new TopicPropertiesBuilder();
            for (int i = 0; i < count; i++)
            {
                // The builder keeps only the keys it exposes, so the result can hold fewer entries
                // than count. For example, 3 written entries with one key outside its list read
                // back as 2. Both the key byte and the string are still consumed, which keeps the
                // stream aligned for the next entry.
                builder.SetProperty((TopicPropertyKey) EncodedDataCodec.ReadByte(input), EncodedDataCodec.ReadString(input));
            }

            return builder.Build();
        }
    }
}
