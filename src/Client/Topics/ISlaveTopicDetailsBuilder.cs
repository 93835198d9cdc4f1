namespace EvteNex.ClientInterface.Client.Topics
{
    using System;
    using EvteNex.ClientInterface.Client.Features.Topics;

    /// <summary>
    /// Builder interface for slave topics.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface ISlaveTopicDetailsBuilder : ITopicDetailsBuilder<ISlaveTopicDetailsBuilder, ISlaveTopicDetails>
    {
        /// <summary>
        /// Sets the topic path of the master topics for the topic to be built.
        /// </summary>
        /// <param name="masterTopic">Path of master topic.</param>
        /// <returns>This, to facilitate fluent builders.</returns>
        ISlaveTopicDetailsBuilder SetMasterTopic(string masterTopic);
    }
}
