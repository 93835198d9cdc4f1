/*
 * Adapts the metadata schema serialiser to single-value schemas by wrapping decoded metadata in a
 * SingleValueSchemaImpl and supplying its DEFAULT_METADATA, which the base class writes as an
 * empty string.
 */
using EvteNex.ClientInterface.Client.Content.Metadata;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    /// <summary>
    /// Serialiser for selected 'single value' topic schemas.
    /// </summary>
    internal class SingleValueTopicSchemaSerialiser : TopicSchemaWithMetadataSerialiser<SingleValueTopicDetails.SingleValueSchemaImpl, IMField>
    {
        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="metadataFactory">Metadata factory.</param>
        public SingleValueTopicSchemaSerialiser(IMetadataFactory metadataFactory) : base(metadataFactory)
        {
        }

        protected override SingleValueTopicDetails.SingleValueSchemaImpl CreateSchema(IMNode metadata)
        {
            // Decoded metadata must be a field node; any other node type makes this cast throw
            // InvalidCastException.
            return new SingleValueTopicDetails.SingleValueSchemaImpl((IMField)metadata);
        }

        protected override IMField DefaultMetadata => SingleValueTopicDetails.SingleValueSchemaImpl.DEFAULT_METADATA;
    }
}
