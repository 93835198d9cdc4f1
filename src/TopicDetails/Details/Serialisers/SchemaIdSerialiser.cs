/*
 * Writes a schema identifier as one topic-type byte followed by a 32-bit schema number, and reads
 * them back in that order.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    internal class SchemaIdSerialiser : AbstractSerialiser<ISchemaId>
    {
        public override void Write(Stream output, ISchemaId value)
        {
            EncodedDataCodec.WriteByte(output, TopicTypeConverter.ToByte(value.TopicType));
            EncodedDataCodec.WriteInt32(output, value.SchemaNumber);
        }

        protected override ISchemaId ReadUnchecked(Stream input)
        {
            var value = EncodedDataCodec.ReadByte(input);
            TopicType topicType;
            try
            {
                topicType = TopicTypeConverter.FromByte(value);
            }
            catch (ArgumentException e)
            {
                // An unrecognised type byte is reported as InvalidDataException, keeping the
                // converter's message and inner exception.
                throw new InvalidDataException(e.Message, e);
            }
            // The schema number is read only after the type byte has been accepted.
            return new SchemaId(topicType, EncodedDataCodec.ReadInt32(input));
        }
    }
}
