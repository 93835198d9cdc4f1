/*
 * Attributes for universal topic details, built either from another attributes object or from a
 * BaseAttributes.
 */
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
    internal sealed class UniversalTopicDetailsAttributes : TopicDetailsAttributes, IUniversalTopicDetailsAttributes
    {
        public UniversalTopicDetailsAttributes(ITopicDetailsAttributes origin)
            : base(origin)
        {
        }

        public UniversalTopicDetailsAttributes(BaseAttributes baseAttributes)
            : base(baseAttributes)
        {
        }
    }
}
