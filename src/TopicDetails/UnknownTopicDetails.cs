/*
 * Topic details of type UNKNOWN that carry null attributes, used as the result of reading legacy
 * details. NewAttributes returns null, so no attributes object is ever wrapped.
 */
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// Only for use when deserializing old versions.
    /// </summary>
    internal sealed class UnknownTopicDetails
        : AbstractTopicDetails
    {
        public UnknownTopicDetails()
            : base(
                TopicType.UNKNOWN,
                null)
        {
        }

        protected override ITopicDetailsAttributes NewAttributes(
            ITopicDetailsAttributes attributes)
        {
            return null;
        }
    }
}
