using System;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// The schema part of the details of a topic: what describes its values, such as the metadata
    /// of a RECORD topic. Details at <see cref="TopicDetailsLevel.BASIC"/> have none.
    /// </summary>
    /// <seealso cref="ITopicDetails"/>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface ITopicDetailsSchema
    {
    }
}
