using System;
using EvteNex.ClientInterface.Client.Content.Metadata;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// The schema of a single value topic: the metadata of its one field.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface ISingleValueTopicDetailsSchema : ITopicDetailsSchema
    {
        /// <summary>
        /// The metadata of the value of the topic.
        /// </summary>
        IMField MetaData { get; }
    }
}
