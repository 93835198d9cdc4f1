/*
 * Ties details to the ROUTING topic type; the base constructor gives BASIC level with null
 * attributes, otherwise calls NewAttributes below to wrap them and gives FULL level.
 */
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// Details for routing topics.
    /// </summary>
    internal sealed class RoutingTopicDetails : AbstractTopicDetails, IRoutingTopicDetails
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="attributes">Topic details.</param>
        public RoutingTopicDetails(ITopicDetailsAttributes attributes) : base(Client.Topics.TopicType.ROUTING, attributes)
        {
        }


        /// <see cref="AbstractTopicDetails.NewAttributes" />
        protected override ITopicDetailsAttributes NewAttributes(ITopicDetailsAttributes attributes)
        {
            // Wrapping throws ArgumentException when the supplied attributes carry no routing
            // handler, so full-level routing details always hold one.
            return new RoutingTopicDetailsAttributes(attributes);
        }
    }
}
