/*
 * Single-value-type hooks for the shared details serialiser: the schema goes through a
 * SingleValueTopicSchemaSerialiser, and the attributes carry nothing beyond the common ones.
 */
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.DiffusionCore.Serialisation.Common;
using System.IO;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    internal class SingleValueTopicDetailsSubSerialiser : AbstractTopicDetailsSubSerialiser<ISingleValueTopicDetails>
    {
        /// <summary>
        /// One shared instance with null schema and attributes, returned for every basic-level
        /// read.
        /// </summary>
        private static readonly ISingleValueTopicDetails BASIC_DETAILS =
            new SingleValueTopicDetails(null, null);

        private readonly SingleValueTopicSchemaSerialiser schemaSerialiser;
        
        public SingleValueTopicDetailsSubSerialiser(TopicPropertiesSerialiser topicPropertiesSerialiser, 
            BooleanSerialiser booleanSerialiser, SingleValueTopicSchemaSerialiser schemaSerialiser)
            : base(topicPropertiesSerialiser, booleanSerialiser)
        {
            this.schemaSerialiser = schemaSerialiser;
        }

        protected override ITopicDetailsSchema ReadSchema(Stream input)
        {
            return schemaSerialiser.Read(input);
        }

        protected override ITopicDetailsAttributes ReadAttributes(Stream input, BaseAttributes baseAttributes)
        {
            // Reads no extra bytes. This matches the base WriteAdditionalAttributes, which this
            // class keeps and which writes nothing.
            return new SingleValueTopicDetails.SingleValueAttributesImpl(baseAttributes);
        }

        protected override ISingleValueTopicDetails CreateDetails(ITopicDetailsSchema schema, ITopicDetailsAttributes attributes)
        {
            // At schema level, attributes is null, and casting null yields null.
            return new SingleValueTopicDetails((ISingleValueTopicDetailsSchema) schema, (ISingleValueTopicDetailsAttributes) attributes);
        }

        protected override void WriteSchema(Stream output, ITopicDetailsSchema schema)
        {
            // The cast throws InvalidCastException if the schema is not a SingleValueSchemaImpl.
            schemaSerialiser.Write(output, (SingleValueTopicDetails.SingleValueSchemaImpl)schema);
        }

        protected override ISingleValueTopicDetails basicDetails()
        {
            return BASIC_DETAILS;
        }
    }

}
