using EvteNex.ClientInterface.Client.Features;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Response to an add topic request containing a result of ADDED or EXISTS.
    /// </summary>
    /// <date>11 June 2016</date>
    /// <since>5.7</since>
    internal sealed class UpdateStreamAddTopicResponse : CreateUpdateStreamResponse
    {
        /// <summary>
        /// Result of add topic.
        /// </summary>
        public TopicCreationResult CreationResult { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="creationResult">creation result</param>
        /// <param name="streamId">stream identifier</param>
        /// <param name="retainsValue">true if the topic retains its latest value, false otherwise</param>
        /// <param name="supportsConflation">true if this topic type supports conflation, false otherwise</param>
        public UpdateStreamAddTopicResponse(TopicCreationResult creationResult, UpdateStreamId streamId, bool retainsValue, bool supportsConflation) : base(streamId, retainsValue, supportsConflation)
        {
            // The base class holds the stream id and the two flags.
            CreationResult = creationResult;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // Compares every field, including the base class fields, in line with GetHashCode.
            return obj is UpdateStreamAddTopicResponse that
                && this.CreationResult == that.CreationResult
                && this.RetainsValue == that.RetainsValue
                && this.SupportsConflation == that.SupportsConflation
                && this.StreamId.Equals(that.StreamId);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                CreationResult.GetHashCode(),
                StreamId.GetHashCode(),
                RetainsValue.GetHashCode(),
                SupportsConflation.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("CreationResult={0}, StreamId={{{1}}}, RetainsValue={2}, SupportsConflation={3}", this.CreationResult, this.StreamId, this.RetainsValue, this.SupportsConflation);
        }
    }
}
