using System;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// The <see cref="GetTopicDetailsRequest"/> class.
    ///
    /// <para>
    /// Decapsulates a request on a client for details about a topic.
    /// </para>
    /// </summary>
    /// <remarks>
    /// INTERNAL: Will be removed in future release.
    /// </remarks>
    [Obsolete("INTERNAL: Will be removed in future release.")]
    internal sealed class GetTopicDetailsRequest
    {
        /// <summary>
        /// Gets the topic path.
        /// </summary>
        /// <value>The topic path.</value>
        public string TopicPath { get; }

        /// <summary>
        /// Gets the detail level for this request.
        /// </summary>
        /// <value>The detail level</value>
        public TopicDetailsLevel Level { get; }

        /// <summary>
        /// Initializes a new instance of the<see cref="GetTopicDetailsRequest"/> class.
        /// </summary>
        /// <param name="topicPath">
        /// Topic path. Must not be <see langword="null"/>.
        /// </param>
        /// <param name="level">
        /// Detail level.
        /// </param>
        public GetTopicDetailsRequest(string topicPath, TopicDetailsLevel level)
        {
            // The path is required, but the level can be any enum value and is not validated.
            this.TopicPath = topicPath ?? throw new ArgumentNullException(nameof(topicPath));
            this.Level = level;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The hash combines the same two fields that Equals compares.
            return HashCode.Combine(TopicPath.GetHashCode(), Level.GetHashCode());
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // The path comparison is ordinal and case-sensitive, so paths that differ only in case
            // are different requests.
            return this == obj || (obj is GetTopicDetailsRequest other
                && this.Level == other.Level && this.TopicPath == other.TopicPath);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"Level={Level}, Path={TopicPath}";
        }
    }
}
