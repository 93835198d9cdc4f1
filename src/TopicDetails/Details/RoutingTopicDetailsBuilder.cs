/*
 * Builds routing topic details from a handler name on top of the shared attribute settings. Every
 * details object it builds uses the single shared routing schema.
 */
namespace EvteNex.ClientInterface.TopicDetails.Details
{

    using System;
    using EvteNex.ClientInterface.Client.Topics;

    internal class RoutingTopicDetailsBuilder : TopicDetailsBuilder<IRoutingTopicDetailsBuilder, IRoutingTopicDetails>,
        IRoutingTopicDetailsBuilder
    {
        public String Handler { get; private set; }

        public RoutingTopicDetailsBuilder(ITopicDetailsAttributes attributes) : base(attributes)
        {
            // The attributes must implement IRoutingTopicDetailsAttributes, otherwise the cast
            // throws.
            Handler = ((IRoutingTopicDetailsAttributes) attributes).Handler;
        }

        public RoutingTopicDetailsBuilder()
        {
            Handler = String.Empty;
        }

        protected override IRoutingTopicDetailsBuilder ThisBuilder()
        {
            return this;
        }

        public IRoutingTopicDetailsBuilder SetHandler(String handler)
        {
            // Null and empty handlers are rejected here, while the default constructor and Reset
            // set the empty string directly.
            if (String.IsNullOrEmpty(handler))
            {
                throw new ArgumentException("Null handler.");
            }

            Handler = handler;
            return this;
        }

        public override IRoutingTopicDetails Build()
        {
            // Passes the builder itself as the attributes, together with the one static schema.
            return new RoutingTopicDetailsImpl(RoutingTopicDetailsImpl.SCHEMA, this);
        }

        public override IRoutingTopicDetailsBuilder Reset()
        {
            base.Reset();
            Handler = "";
            return this;
        }
    }
}
