namespace EvteNex.ClientInterface.TopicDetails.Details
{
    using System;
    using EvteNex.ClientInterface.Client.Topics;

    /// <summary>
    /// Type used to create an instance of IUniversalTopicDetails.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface IUniversalTopicDetailsBuilder : ITopicDetailsBuilder<IUniversalTopicDetailsBuilder, IUniversalTopicDetails>, IUniversalTopicDetailsAttributes
    {
        /// <summary>
        /// Sets the topic type for the topic being described.
        /// </summary>
        /// <param name="topicType">The topic type to be set on the builder.</param>
        /// <returns>This, to facilitate fluent builders.</returns>
        IUniversalTopicDetailsBuilder SetTopicType(TopicType topicType);
    }
}
