using System;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// The details of a routing topic.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface IRoutingTopicDetails : ITopicDetails
    {
    }
}
