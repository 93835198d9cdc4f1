namespace EvteNex.ClientInterface.TopicDetails.Details
{
    using System;
    using EvteNex.ClientInterface.Client.Topics;

    /// <summary>
    /// Class for obtaining instances of topic details builder.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface ITopicDetailsBuilderFactory
    {
        /// <summary>
        /// Get the topic details type for a given builder type.
        /// </summary>
        /// <typeparam name="TB">Instance of a detail builder type.</typeparam>
        /// <returns>Instance of a details builder.</returns>
        TB CreateDetailsBuilder<TB>()
            where TB : ITopicDetailsBuilder<ITopicDetails>;

        /// <summary>
        /// Get the topic details type for a given builder type.
        /// </summary>
        /// <param name="topicType">Topic type.</param>
        /// <returns>Instance of a details builder.</returns>
        ITopicDetailsBuilder<ITopicDetails> CreateDetailsBuilder(TopicType topicType);
    }
}
