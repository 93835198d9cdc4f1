/*
 * Record topic details tagged TopicType.RECORD. They supply the base details type with
 * record-specific builders and with copies of the schema and attributes.
 */
namespace EvteNex.ClientInterface.TopicDetails.Details
{

    using EvteNex.ClientInterface.Client.Topics;

    internal class RecordTopicDetails : TopicDetails, IRecordTopicDetails
    {
        public RecordTopicDetails(
            IRecordTopicDetailsSchema recordTopicDetailsSchema,
            IRecordTopicDetailsAttributes recordTopicDetailsAttributes)
            : base(TopicType.RECORD, recordTopicDetailsSchema, recordTopicDetailsAttributes)
        {
        }

        protected override ITopicDetailsBuilder NewBuilder()
        {
            // The builder starts from this object's schema and attributes, so it begins with the
            // current values.
            return new RecordTopicDetailsBuilder(Schema, Attributes);
        }

        protected override ITopicDetailsSchema NewSchema(ITopicDetailsSchema schema)
        {
            // The schema must implement IRecordTopicDetailsSchema or the cast throws; only its
            // metadata is carried into the new schema.
            return new RecordTopicDetailsSchema(((IRecordTopicDetailsSchema) schema).Metadata);
        }

        protected override ITopicDetailsAttributes NewAttributes(ITopicDetailsAttributes attributes)
        {
            return new RecordTopicDetailsAttributes((IRecordTopicDetailsAttributes) attributes);
        }

        public IRecordTopicDetailsBuilder CreateBuilder()
        {
            // NewBuilder here returns a RecordTopicDetailsBuilder, which implements
            // IRecordTopicDetailsBuilder, so this cast succeeds.
            return (IRecordTopicDetailsBuilder) NewBuilder();
        }
    }
}
