/*
 * Record-type hooks for the shared details serialiser: the schema goes through a
 * RecordTopicSchemaSubSerialiser, and the attributes gain one extra string, the empty field value,
 * after the common attributes.
 */
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.DiffusionCore.Serialisation.Common;
using System.IO;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    internal class RecordTopicDetailsSubSerialiser : AbstractTopicDetailsSubSerialiser<IRecordTopicDetails>
    {
        /// <summary>
        /// One shared instance with null schema and attributes, returned for every basic-level
        /// read.
        /// </summary>
        private static readonly IRecordTopicDetails BASIC_DETAILS =
            new RecordTopicDetails(null, null);

        private readonly RecordTopicSchemaSubSerialiser schemaSubSerialiser;
        
        public RecordTopicDetailsSubSerialiser(TopicPropertiesSerialiser tps, BooleanSerialiser bs,
            RecordTopicSchemaSubSerialiser schemaSubSerialiser) : base(tps, bs)
        {
            this.schemaSubSerialiser = schemaSubSerialiser;
        }

        protected override void WriteSchema(Stream output, ITopicDetailsSchema schema)
        {
            // The cast throws InvalidCastException if the schema is not a
            // RecordTopicDetailsSchema.
            schemaSubSerialiser.Write(output, (RecordTopicDetailsSchema) schema);
        }
        
        protected override void WriteAdditionalAttributes(Stream output, ITopicDetailsAttributes attributes)
        {
            // Written after the common attributes, in the same slot that ReadAttributes reads the
            // string from.
            EncodedDataCodec.WriteString(output, ((IRecordTopicDetailsAttributes) attributes).EmptyFieldValue);
        }

        protected override ITopicDetailsSchema ReadSchema(Stream input)
        {
            return schemaSubSerialiser.Read(input);
        }

        protected override ITopicDetailsAttributes ReadAttributes(Stream input, BaseAttributes baseAttributes)
        {
            return new RecordTopicDetailsAttributes(baseAttributes, EncodedDataCodec.ReadString(input));
        }

        protected override IRecordTopicDetails CreateDetails(ITopicDetailsSchema schema,
            ITopicDetailsAttributes attributes)
        {
            // At schema level, attributes is null, and casting null yields null, so the details
            // get no attributes.
            return new RecordTopicDetails((IRecordTopicDetailsSchema) schema, (IRecordTopicDetailsAttributes) attributes);
        }

        protected override IRecordTopicDetails basicDetails()
        {
            return BASIC_DETAILS;
        }
    }
}
