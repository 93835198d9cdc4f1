/*
 * Holds the identity of one time-series event: a sequence number, a timestamp and an author. Two
 * instances are equal when all three fields match, and the hash code combines the same three
 * fields.
 */
using System;
using EvteNex.ClientInterface.Client.Features.TimeSeries;

namespace EvteNex.ClientInterface.TimeSeries;

internal sealed class EventMetadata : IEventMetadata {
    public Int64 Sequence { get; }

    public Int64 Timestamp { get; }

    public String Author { get; }

    public EventMetadata(Int64 sequence, Int64 timestamp, String author) {
        Sequence = sequence;
        Timestamp = timestamp;
        // Author is refused when null, so Equals, GetHashCode and ToString can read it without a
        // check.
        Author = author ?? throw new ArgumentNullException("author");
    }

    public override Boolean Equals(Object obj) {
        if (this == obj) {
            return true;
        }
        var eventMetadata = obj as EventMetadata;
        return eventMetadata != null && Sequence == eventMetadata.Sequence 
            && Timestamp == eventMetadata.Timestamp && Author == eventMetadata.Author;
    }

    public override Int32 GetHashCode() {
        return HashCode.Combine(new Int32[] {
            Sequence.GetHashCode(), Timestamp.GetHashCode(), Author.GetHashCode()
        });
    }

    public override String ToString() {
        return string.Format("Sequence={0} Timestamp={1} Author={2}", (Object)Sequence, (Object)Timestamp, (Object)Author);
    }
}
