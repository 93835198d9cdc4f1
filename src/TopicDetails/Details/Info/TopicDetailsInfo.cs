namespace EvteNex.ClientInterface.TopicDetails.Details.Info
{
    /// <summary>
    /// Associate <see cref="TopicDetails"/> with a topic id and path. This
    /// class is useful for reasoning about the same details associated with
    /// different sessions.
    /// </summary>
    internal sealed class TopicDetailsInfo
    {
        /// <summary>
        /// Marks a TopicId that has not been set.
        /// </summary>
        public static readonly int UNKNOWN_TOPIC_NUMBER = -1;

        /// <summary>
        /// Create new <c>TopicDetailsInfo</c>.
        /// </summary>
        ///
        /// <param name="topicId">The numeric topic id.</param>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="topicDetails">The topic details.</param>
        public TopicDetailsInfo(
            int topicId, string topicPath, IInternalTopicDetails topicDetails)
        {
            // No argument is checked for null, although GetHashCode and Equals dereference Path
            // and Details.
            TopicId = topicId;
            Path = topicPath;
            Details = topicDetails;
        }

        /// <summary>
        /// The numeric topic id.
        /// </summary>
        /// <value><see cref="UNKNOWN_TOPIC_NUMBER"/>
        /// if it has not been set.</value>
        public int TopicId { get; }

        /// <summary>
        /// The topic path.
        /// </summary>
        public string Path { get; }

        public IInternalTopicDetails Details { get; }

        public override int GetHashCode()
        {
            // Uses the same three fields that Equals compares.
            return HashCode.Combine(
                TopicId.GetHashCode(),
                Path.GetHashCode(),
                Details.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            // Details equality decides whether two sessions see the same topic definition.
            return obj is TopicDetailsInfo o
                && TopicId == o.TopicId
                && Path.Equals(o.Path)
                && Details.Equals(o.Details);
        }

        public override string ToString()
        {
            return $"ID: {TopicId}, Path: {Path}, Details: {Details}";
        }
    }
}
