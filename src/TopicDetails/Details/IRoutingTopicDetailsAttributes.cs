using System;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
    /// <summary>
    /// Interface to a common set of details which may equally apply to any topic type which is managed
    /// by a topic handler at the server side.
    /// </summary>
    [Obsolete(message: "The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.",
        error: false)]
    public interface IRoutingTopicDetailsAttributes : ITopicDetailsAttributes
    {
        /// <summary>
        /// Method to query a <see cref="ITopicDetailsAttributes"/> instance for the name of its handler.
        /// </summary>
        String Handler { get; }
    }
}
