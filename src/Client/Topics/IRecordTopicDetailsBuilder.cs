using System;
using EvteNex.ClientInterface.Client.Content.Metadata;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// Builder of the details of a RECORD topic. The builder is also the attributes of the details
    /// it builds.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface IRecordTopicDetailsBuilder
        : ITopicDetailsBuilder<IRecordTopicDetailsBuilder, IRecordTopicDetails>, IRecordTopicDetailsAttributes
    {
        /// <summary>
        /// Sets the metadata of the content of the topic.
        /// </summary>
        /// <param name="metadata">The content metadata.</param>
        /// <returns>This, to facilitate fluent builders.</returns>
        /// <exception cref="ArgumentNullException">The metadata is null.</exception>
        IRecordTopicDetailsBuilder Metadata(IMContent metadata);

        /// <summary>
        /// Sets the value that stands for an empty field in the content of the topic.
        /// </summary>
        /// <param name="emptyValue">The empty field value.</param>
        /// <returns>This, to facilitate fluent builders.</returns>
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        new IRecordTopicDetailsBuilder EmptyFieldValue(string emptyValue);
    }
}
