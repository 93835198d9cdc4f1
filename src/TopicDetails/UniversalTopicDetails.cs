using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// Details of an general topic defining its properties.
    /// </summary>
    internal sealed class UniversalTopicDetails
        : AbstractTopicDetails, IUniversalTopicDetails
    {
        // The available universal topic types. We'll need to choose
        // other methods of creating details for other topic types.
        public static readonly List<TopicType> TOPIC_TYPES =
            new List<TopicType>
            {
                TopicType.BINARY,
                TopicType.JSON,
                TopicType.DOUBLE,
                TopicType.INT64,
                TopicType.STRING,
                TopicType.RECORD_V2,
                TopicType.TIME_SERIES,
                TopicType.SINGLE_VALUE,
            };

        /// <summary>
        /// The type is not checked against TOPIC_TYPES here.
        /// </summary>
        public UniversalTopicDetails(
           TopicType type,
           ITopicDetailsAttributes attributes)
           : base(type, attributes)
        {
        }

        /// <summary>
        /// Wraps the supplied attributes so that the details hold universal attributes of their
        /// own.
        /// </summary>
        protected override ITopicDetailsAttributes NewAttributes(
            ITopicDetailsAttributes attributes)
        {
            // The base constructor copies the properties through the builder, which rejects
            // unknown string keys.
            return new UniversalTopicDetailsAttributes(attributes);
        }
    }
}
