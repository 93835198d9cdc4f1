using System;
using EvteNex.ClientInterface.Client.Content.Metadata;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// The schema of a RECORD topic: the metadata of its content.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface IRecordTopicDetailsSchema : ITopicDetailsSchema
    {
        /// <summary>
        /// The metadata of the content of the topic.
        /// </summary>
        IMContent Metadata { get; }
    }
}
