using System;
using EvteNex.ClientInterface.TopicDetails;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// The details of a routing topic.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface IRoutingTopicDetails : ITopicDetails
    {
        /// <summary>
        /// Create a builder that starts from these details, to make details that differ from them.
        /// </summary>
        /// <returns>A new builder holding these details.</returns>
        IRoutingTopicDetailsBuilder CreateBuilder();
    }
}
