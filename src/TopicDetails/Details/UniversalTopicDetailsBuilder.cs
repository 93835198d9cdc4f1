/*
 * Builds universal topic details. The topic type starts as UNKNOWN and must be set, through
 * SetTopicType or the two-argument constructor, before Build succeeds.
 */
using System;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
    internal sealed class UniversalTopicDetailsBuilder : TopicDetailsBuilder<IUniversalTopicDetailsBuilder, IUniversalTopicDetails>, IUniversalTopicDetailsBuilder
    {
        private TopicType topicType = TopicType.UNKNOWN;

        public UniversalTopicDetailsBuilder()
        {
        }

        public UniversalTopicDetailsBuilder(TopicType topicType, ITopicDetailsAttributes attributes) : base(attributes)
        {
            this.topicType = topicType;
        }

        protected override IUniversalTopicDetailsBuilder ThisBuilder()
        {
            return this;
        }

        public override IUniversalTopicDetails Build()
        {
            // Raises InvalidOperationException while no type has been set, for instance on a
            // builder made with the parameterless constructor.
            if (topicType == TopicType.UNKNOWN)
            {
                throw new InvalidOperationException("Topic type has not been specified.");
            }
            // The builder itself is passed as the attributes argument, alongside the shared schema
            // singleton.
            return new UniversalTopicDetails(topicType, UniversalTopicDetailsSchema.Instance, this);
        }

        public IUniversalTopicDetailsBuilder SetTopicType(TopicType topicType)
        {
            // Only the seven types in UniversalTopicDetails.TopicTypes are accepted; ROUTING, for
            // example, raises ArgumentException.
            if (!UniversalTopicDetails.TopicTypes.Contains(topicType))
            {
                throw new ArgumentException("The specified topic type is not a universal topic type.");
            }
            this.topicType = topicType;
            return this;
        }
    }
}
