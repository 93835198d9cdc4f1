/*
 * Routing-type hooks for the shared details serialiser: the schema is fixed and never sent, and
 * the attributes gain one extra string, the handler, after the common attributes.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.DiffusionCore.Serialisation.Common;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    internal class RoutingTopicDetailsSubSerialiser : AbstractTopicDetailsSubSerialiser<IRoutingTopicDetails>
    {
        /// <summary>
        /// One shared instance with null schema and attributes, returned for every basic-level
        /// read.
        /// </summary>
        private static readonly IRoutingTopicDetails BASIC_DETAILS =
            new RoutingTopicDetailsImpl(null, null);

        public RoutingTopicDetailsSubSerialiser(TopicPropertiesSerialiser topicPropertiesSerialiser, 
            BooleanSerialiser booleanSerialiser)
            : base(topicPropertiesSerialiser, booleanSerialiser)
        {
        }

        protected override ITopicDetailsSchema ReadSchema(Stream input)
        {
            // Consumes no bytes. This matches the base WriteSchema, which this class does not
            // override and which writes nothing.
            return RoutingTopicDetailsImpl.SCHEMA;
        }

        protected override ITopicDetailsAttributes ReadAttributes(Stream input, BaseAttributes baseAttributes)
        {
            return new RoutingTopicDetailsAttributes(baseAttributes, EncodedDataCodec.ReadString(input));
        }

        protected override void WriteAdditionalAttributes(Stream output, ITopicDetailsAttributes attributes)
        {
            EncodedDataCodec.WriteString(output, ((IRoutingTopicDetailsAttributes) attributes).Handler);
        }

        protected override IRoutingTopicDetails CreateDetails(ITopicDetailsSchema schema, ITopicDetailsAttributes attributes)
        {
            // Passes schema and attributes through without casts; attributes is null for
            // schema-level details.
            return new RoutingTopicDetailsImpl(schema, attributes);
        }

        protected override IRoutingTopicDetails basicDetails()
        {
            return BASIC_DETAILS;
        }
    }
}
