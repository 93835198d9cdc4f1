/*
 * Routing topic schema that adds no members to TopicSchema.
 */
namespace EvteNex.ClientInterface.TopicDetails.Details
{

    using EvteNex.ClientInterface.Client.Topics;

    internal class RoutingTopicDetailsSchema : TopicSchema, IRoutingTopicDetailsSchema
    {
    }
}
