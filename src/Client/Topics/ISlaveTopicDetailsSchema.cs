using System;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// The schema of a slave topic, which carries nothing beyond the topic type.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface ISlaveTopicDetailsSchema : ITopicDetailsSchema
    {
    }
}
