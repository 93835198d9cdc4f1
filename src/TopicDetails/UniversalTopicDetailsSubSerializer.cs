/*
 * Reads and writes details for one universal topic type chosen at construction, and supplies the
 * type-specific parts to its base sub-serializer. Universal attributes need nothing beyond the
 * base attributes, so ReadAttributes reads no further bytes from the stream.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicDetails.Details;
using EvteNex.DiffusionCore.Serialization.Common;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TopicDetails
{
    internal sealed class UniversalTopicDetailsSubSerializer :
        AbstractTopicDetailsSubSerializer<IUniversalTopicDetails>
    {
        public UniversalTopicDetailsSubSerializer(
            TopicType topicType,
            TopicPropertiesSerializer topicPropertiesSerializer,
            BooleanSerializer booleanSerializer)
            : base(topicPropertiesSerializer, booleanSerializer)
        {
            this.topicType = topicType;
            // Built once with null attributes and returned by BasicDetails, so every call shares
            // this one instance.
            basicDetails = new UniversalTopicDetails(topicType, null);
        }

        protected override IUniversalTopicDetails BasicDetails()
        {
            return basicDetails;
        }

        protected override IUniversalTopicDetails CreateDetails(
            ITopicDetailsAttributes attributes)
        {
            // The attributes are wrapped with this serializer's type, so an instance built for
            // JSON always produces JSON details.
            return new UniversalTopicDetails(topicType, attributes);
        }

        protected override ITopicDetailsAttributes ReadAttributes(
            Stream input, BaseAttributes baseAttributes)
        {
            return new UniversalTopicDetailsAttributes(baseAttributes);
        }

        private readonly TopicType topicType;

        private readonly IUniversalTopicDetails basicDetails;
    }
}
