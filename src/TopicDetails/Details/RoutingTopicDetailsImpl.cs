/*
 * Routing topic details tagged TopicType.ROUTING. Schema copies resolve to one shared schema
 * instance, and attribute copies become RoutingTopicDetailsAttributes.
 */
namespace EvteNex.ClientInterface.TopicDetails.Details
{

    using EvteNex.ClientInterface.Client.Topics;

    internal class RoutingTopicDetailsImpl : TopicDetails, IRoutingTopicDetails
    {
        /// <summary>
        /// Shared by every builder and returned by NewSchema for any argument.
        /// </summary>
        public static RoutingTopicDetailsSchema SCHEMA = new RoutingTopicDetailsSchema();

        public RoutingTopicDetailsImpl(ITopicDetailsSchema schema,
            ITopicDetailsAttributes attributes)
            : base(TopicType.ROUTING, schema, attributes)
        {
        }

        public IRoutingTopicDetailsBuilder CreateBuilder()
        {
            return (IRoutingTopicDetailsBuilder) NewBuilder();
        }

        protected override ITopicDetailsBuilder NewBuilder()
        {
            // Builders start from this object's attributes; no schema is passed because routing
            // uses the shared one.
            return new RoutingTopicDetailsBuilder(Attributes);
        }

        protected override ITopicDetailsSchema NewSchema(ITopicDetailsSchema schema)
        {
            return SCHEMA;
        }

        protected override ITopicDetailsAttributes NewAttributes(
            ITopicDetailsAttributes attributes)
        {
            return new RoutingTopicDetailsAttributes(attributes);
        }
    }
}
