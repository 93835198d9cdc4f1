/*
 * Details for the universal topic types, which all share one fixed schema. TopicTypes lists those
 * types, and the builder factory and the builder check against it.
 */
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
    internal sealed class UniversalTopicDetails : TopicDetails, IUniversalTopicDetails
    {
        public static readonly List<TopicType> TopicTypes =
            new List<TopicType>(){ TopicType.JSON, TopicType.BINARY, TopicType.DOUBLE, TopicType.INT64, TopicType.STRING, TopicType.RECORD_V2, TopicType.TIME_SERIES};
        
        public UniversalTopicDetails(TopicType type, ITopicDetailsSchema schema, ITopicDetailsAttributes attributes) : 
            base(type, schema, attributes)
        {
        }

        protected override ITopicDetailsSchema NewSchema(ITopicDetailsSchema schema)
        {
            // The given schema is ignored; every instance gets the shared singleton.
            return UniversalTopicDetailsSchema.Instance;
        }

        protected override ITopicDetailsAttributes NewAttributes(ITopicDetailsAttributes attributes)
        {
            return new UniversalTopicDetailsAttributes(attributes);
        }

        protected override ITopicDetailsBuilder NewBuilder()
        {
            // The new builder carries this topic type and these attributes, so building it without
            // changes yields details of the same type.
            return new UniversalTopicDetailsBuilder(Type, Attributes);
        }

        public IUniversalTopicDetailsBuilder CreateBuilder()
        {
            return (IUniversalTopicDetailsBuilder) NewBuilder();
        }
    }
}
