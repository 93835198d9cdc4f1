/*
 * Carries an update stream ID and a serialized topic value as the request sent to the set service.
 * Size, equality, hash and text form are all derived from these two fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Represents the request for create or set topic update services.
    /// </summary>
    ///
    /// <since>5.6</since>
    internal sealed class UpdateStreamRequest : IRequest
    {
        /// <summary>
        /// Returns the stream ID.
        /// </summary>
        ///
        /// <value>
        /// The stream ID.
        /// </value>
        ///
        /// <since>5.6</since>
        public UpdateStreamId StreamId { get; }

        /// <summary>
        /// The topic value.
        /// </summary>
        public IBytes Value { get; }

        public UpdateStreamRequest(
            UpdateStreamId streamId,
            IBytes value)
        {
            StreamId = streamId ?? throw new ArgumentNullException(nameof(streamId));
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <inheritdoc/>
        public int GetSize()
        {
            // The size is 16 for the stream ID, plus 4 for the length prefix, plus the value
            // length. A 10-byte value gives 30.
            return UpdateStreamRequestSerializer.GetSize(this);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // No == operator is declared on this type, so this is a reference check that
            // short-cuts the field comparison.
            if (this == obj)
            {
                return true;
            }

            return obj is UpdateStreamRequest updateStreamRequest
                && StreamId.Equals(updateStreamRequest.StreamId)
                && Value.Equals(updateStreamRequest.Value);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(StreamId.GetHashCode(), Value.GetHashCode());
        }

        public override string ToString()
        {
            // The doubled braces print literal braces around each field's own text.
            return $"{nameof(StreamId)}={{{StreamId}}}, {nameof(Value)}={{{Value}}}";
        }
    }
}
