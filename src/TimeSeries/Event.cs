/*
 * Holds one time-series event: a value, its own metadata, and the metadata of the event it edits.
 * Create checks for nulls and, when the two metadata objects are equal, passes the same object for
 * both. That lets IsEditEvent and OriginalMetadata use a simple reference comparison. WithValue
 * keeps both metadata references and pairs them with a value of another type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EvteNex.ClientInterface.Client.Features.TimeSeries;

namespace EvteNex.ClientInterface.TimeSeries;

internal sealed class Event<TValue> : IEvent<TValue> {
    private readonly IEventMetadata metadata;

    private readonly IEventMetadata originalEvent;

    public static Event<TValue> Create(IEventMetadata metadata, IEventMetadata originalEvent, TValue value) {
        if (metadata == null) {
            throw new ArgumentNullException("metadata");
        }
        if (originalEvent == null) {
            throw new ArgumentNullException("originalEvent");
        }
        // Passing the metadata object itself when the two are equal makes IsEditEvent false for an
        // event that is its own original. Without this, an equal but separate instance would be
        // reported as an edit.
        return new Event<TValue>(metadata, originalEvent.Equals(metadata) ? metadata : originalEvent, value);
    }

    public TValue Value { get; }

    public IEventMetadata Metadata {
        get {
            return metadata;
        }
    }

    public IEventMetadata OriginalMetadata {
        get {
            // For a non-edit event both fields point at the same object, so either would do here.
            return !IsEditEvent ? metadata : originalEvent;
        }
    }

    public Boolean IsEditEvent {
        get {
            // This compares references, not values; it depends on Create having replaced an equal
            // originalEvent with metadata.
            return metadata != originalEvent;
        }
    }

    private Event(IEventMetadata metadata, IEventMetadata originalEvent, TValue value) {
        this.metadata = metadata;
        this.originalEvent = originalEvent;
        Value = value;
    }

    public IEvent<TNewValue> WithValue<TNewValue>(TNewValue value) {
        // Both metadata references pass through unchanged, so an edit event stays an edit after
        // its value is replaced.
        return new Event<TNewValue>(metadata, originalEvent, value);
    }

    public override Boolean Equals(Object obj) {
        if (this == obj) {
            return true;
        }
        // An event with a different TValue is never equal, even when its value and metadata match.
        var other = obj as Event<TValue>;
        return other != null && EqualityComparer<TValue>.Default.Equals(Value, other.Value) 
            && metadata.Equals(other.metadata) && originalEvent.Equals(other.originalEvent);
    }

    public override Int32 GetHashCode() {
        return HashCode.Combine(new Int32[] {
            Value.GetHashCode(), metadata.GetHashCode(), originalEvent.GetHashCode()
        });
    }

    public override String ToString() {
        var stringBuilder = new StringBuilder(64);
        if (IsEditEvent) {
            // Example output for an edit: "Edit of [Sequence=1 Timestamp=10 Author=x] [Sequence=5
            // Timestamp=20 Author=y] 42".
            stringBuilder.Append("Edit of [").Append(originalEvent).Append("] ");
        }
        stringBuilder.Append('[').Append(metadata).Append("] ").Append(Value);
        return stringBuilder.ToString();
    }
}
