/*
 * Schema serialiser for record topics that wraps the metadata it reads in a
 * RecordTopicDetailsSchema and supplies RecordTopicDetailsSchema.SCHEMA as its default metadata.
 */
using EvteNex.ClientInterface.Client.Content.Metadata;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    internal class RecordTopicSchemaSubSerialiser : TopicSchemaWithMetadataSerialiser<RecordTopicDetailsSchema, IMContent>
    {
        public RecordTopicSchemaSubSerialiser(IMetadataFactory metadataFactory) : base(metadataFactory)
        {
        }

        protected override RecordTopicDetailsSchema CreateSchema(IMNode metadata)
        {
            // The cast throws if the metadata node is not an IMContent.
            return new RecordTopicDetailsSchema((IMContent) metadata);
        }

        protected override IMContent DefaultMetadata => RecordTopicDetailsSchema.SCHEMA;
    }
}
