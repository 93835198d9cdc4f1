/*
 * One sub-serialiser class serves several topic types. Each instance is bound to one type and
 * stamps it on both its basic details and every details object it creates. Neither the schema nor
 * the attributes consume bytes beyond the base attributes passed in.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialisation.Common;

namespace EvteNex.ClientInterface.TopicDetails.Details.Serialisers
{
    /// <summary>
    /// Sub-serialiser for UNIVERSAL topic details.
    /// </summary>
    internal sealed class UniversalTopicDetailsSubSerialiser : AbstractTopicDetailsSubSerialiser<IUniversalTopicDetails>
    {
        private readonly TopicType topicType;
        /// <summary>
        /// Built once per instance with a null schema and null attributes, and returned unchanged
        /// by every basicDetails call.
        /// </summary>
        private readonly UniversalTopicDetails theBasicDetails;


        public UniversalTopicDetailsSubSerialiser(
            TopicType topicType, TopicPropertiesSerialiser topicPropertiesSerialiser,
            BooleanSerialiser booleanSerialiser)
            : base(topicPropertiesSerialiser, booleanSerialiser)
        {
            this.topicType = topicType;
            theBasicDetails = new UniversalTopicDetails(topicType, null, null);
        }

        protected override ITopicDetailsSchema ReadSchema(Stream input)
        {
            // Consumes nothing from the stream; all universal types share the one schema Instance.
            return UniversalTopicDetailsSchema.Instance;
        }

        protected override ITopicDetailsAttributes ReadAttributes(Stream input, BaseAttributes baseAttributes)
        {
            return new UniversalTopicDetailsAttributes(baseAttributes);
        }

        protected override IUniversalTopicDetails CreateDetails(ITopicDetailsSchema schema,
            ITopicDetailsAttributes attributes)
        {
            return new UniversalTopicDetails(topicType, schema, attributes);
        }

        protected override IUniversalTopicDetails basicDetails()
        {
            return theBasicDetails;
        }
    }
}
