/*
 * Builds record topic details from content metadata and an empty field value, on top of the shared
 * attribute settings. A builder starts either from defaults or from existing schema and
 * attributes. Build wraps the chosen metadata in a new schema and passes the builder itself as the
 * attributes.
 */
namespace EvteNex.ClientInterface.TopicDetails.Details
{
    using System;
    using EvteNex.ClientInterface.Client.Content.Metadata;
    using EvteNex.ClientInterface.Client.Topics;

    internal class RecordTopicDetailsBuilder
        : TopicDetailsBuilder<IRecordTopicDetailsBuilder, IRecordTopicDetails>, IRecordTopicDetailsBuilder
    {
        /// <summary>
        /// The defaults are an empty string and the shared default metadata, which Reset restores.
        /// </summary>
        private String theEmptyFieldValue = String.Empty;
        private IMContent theMetadata = RecordTopicDetailsSchema.SCHEMA;

        public RecordTopicDetailsBuilder()
        {
        }

        public RecordTopicDetailsBuilder(ITopicDetailsSchema schema,
            ITopicDetailsAttributes attributes) : base(attributes)
        {
            if (schema != null)
            {
                // The schema must be a RecordTopicDetailsSchema itself, not just an implementation
                // of the interface, or this cast throws.
                theMetadata = ((RecordTopicDetailsSchema) schema).Metadata;
            }

            // Attributes must implement IRecordTopicDetailsAttributes; a null schema or null
            // attributes leaves that part at its default.
            if (attributes != null)
            {
                theEmptyFieldValue = ((IRecordTopicDetailsAttributes) attributes).EmptyFieldValue;
            }
        }

        public String EmptyFieldValue
        {
            get => theEmptyFieldValue;
            set
            {
                // Null is rejected here and in the explicit interface method; the copying
                // constructor does not check for null.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                theEmptyFieldValue = value;
            }
        }

        public override IRecordTopicDetails Build()
        {
            return new RecordTopicDetails(new RecordTopicDetailsSchema(theMetadata), this);
        }

        public IRecordTopicDetailsBuilder Metadata(IMContent metadata)
        {
            if (metadata == null)
            {
                throw new ArgumentNullException(nameof(metadata));
            }

            theMetadata = metadata;
            return this;
        }

        /// <summary>
        /// Implemented explicitly because the class already has a property named EmptyFieldValue,
        /// and a class cannot also declare a method of that name.
        /// </summary>
        IRecordTopicDetailsBuilder IRecordTopicDetailsBuilder.EmptyFieldValue(String emptyValue)
        {
            if (emptyValue == null)
            {
                throw new ArgumentNullException(nameof(emptyValue));
            }

            theEmptyFieldValue = emptyValue;
            return this;
        }

        protected override IRecordTopicDetailsBuilder ThisBuilder()
        {
            return this;
        }

        public override IRecordTopicDetailsBuilder Reset()
        {
            // Resets the shared settings through the base class, then restores the record
            // defaults.
            base.Reset();
            theMetadata = RecordTopicDetailsSchema.SCHEMA;
            theEmptyFieldValue = "";
            return this;
        }
    }
}
