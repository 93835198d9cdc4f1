/*
 * Schema for record topics that wraps content metadata; SCHEMA is the default metadata that
 * builders start from and reset to.
 */
namespace EvteNex.ClientInterface.TopicDetails.Details
{

    using EvteNex.ClientInterface.Client.Content.Metadata;
    using EvteNex.ClientInterface.Client.Topics;

    internal class RecordTopicDetailsSchema
        : TopicSchemaWithMetadata<IMContent>, IRecordTopicDetailsSchema
    {
        public static readonly IMContent SCHEMA = new DefaultContentMetadata();

        public RecordTopicDetailsSchema(IMContent theMetadata) 
            : base(theMetadata)
        {
        }

        /// <summary>
        /// Exposes the metadata held by the base class under its content type.
        /// </summary>
        public IMContent Metadata => MetadataObject;
    }
}
