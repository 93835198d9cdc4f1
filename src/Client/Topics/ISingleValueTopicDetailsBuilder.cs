using System;
using EvteNex.ClientInterface.Client.Content.Metadata;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// Builder of the details of a single value topic. The builder is also the attributes of the
    /// details it builds.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface ISingleValueTopicDetailsBuilder
        : ITopicDetailsBuilder<ISingleValueTopicDetailsBuilder, ISingleValueTopicDetails>, ISingleValueTopicDetailsAttributes
    {
        /// <summary>
        /// Sets the metadata of the value of the topic.
        /// </summary>
        /// <param name="metadata">The field metadata.</param>
        /// <returns>This, to facilitate fluent builders.</returns>
        /// <exception cref="ArgumentNullException">The metadata is null.</exception>
        ISingleValueTopicDetailsBuilder Metadata(IMField metadata);
    }
}
