/*
 * Holds the result of creating an update stream: the stream id and two flags, one for whether the
 * topic retains its value and one for whether it supports conflation. A stream id is required.
 * Equality and hashing cover all three fields.
 */
using System;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Response to a request to create an update stream.
    /// </summary>
    /// <since>5.10</since>
    internal class CreateUpdateStreamResponse
    {
        public bool RetainsValue { get; }
        public bool SupportsConflation { get; }
        public UpdateStreamId StreamId { get; }

        public CreateUpdateStreamResponse(UpdateStreamId streamId, bool retainsValue, bool supportsConflation)
        {
            // Only the stream id can be null, so it is checked; the flags are plain booleans.
            StreamId = streamId ?? throw new ArgumentNullException("streamId");
            RetainsValue = retainsValue;
            SupportsConflation = supportsConflation;
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            CreateUpdateStreamResponse response = obj as CreateUpdateStreamResponse;
            return response != null
                    && RetainsValue == response.RetainsValue
                    && SupportsConflation == response.SupportsConflation
                    && StreamId.Equals(response.StreamId);
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override int GetHashCode()
        {
            // Combines the same three fields that Equals compares.
            return HashCode.Combine(RetainsValue.GetHashCode(), StreamId.GetHashCode(), SupportsConflation.GetHashCode());
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override string ToString()
        {
            return string.Format("RetainsValue={0}, StreamId={{{1}}}, SupportsConflation={2}",
                    RetainsValue, StreamId, SupportsConflation);
        }
    }
}
