/*
 * Schema shared by all universal topic details; Instance creates one object lazily on first access
 * and returns that object from then on.
 */
using System;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
    internal sealed class UniversalTopicDetailsSchema : TopicSchema, IUniversalTopicDetailsSchema

    {
        public static UniversalTopicDetailsSchema Instance => instance.Value;
        private static readonly Lazy<UniversalTopicDetailsSchema> instance = new Lazy<UniversalTopicDetailsSchema>(() => new UniversalTopicDetailsSchema());

        public UniversalTopicDetailsSchema()
        {
        }
    }
}
