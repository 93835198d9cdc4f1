using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using System;

namespace EvteNex.ClientInterface.TimeSeries.Update {

    /// <summary>
    /// Time series edit request.
    /// </summary>
    internal sealed class TimeSeriesEditRequest : IRequest {

        /// <summary>
        /// Creates an instance of a <see cref="TimeSeriesEditRequest"/>
        /// with the specified arguments.
        /// </summary>
        /// <param name="topicPath">The event stream topic path.</param>
        /// <param name="dataType">The data type for the event stream topic.</param>
        /// <param name="originalSequence">The sequence number for the original event.</param>
        /// <param name="value">The internal event value.</param>
        public TimeSeriesEditRequest(
            string topicPath,
            IDataType dataType,
            long originalSequence,
            IInternalBytes value) {
            // Null arguments are refused up front; OriginalSequence is a value type and needs no
            // check.
            this.TopicPath = topicPath ?? throw new ArgumentNullException(nameof(topicPath));
            this.DataType = dataType ?? throw new ArgumentNullException(nameof(dataType));
            this.Value = value ?? throw new ArgumentNullException(nameof(value));
            // OriginalSequence names the event being edited and takes part in equality, hashing
            // and the wire format.
            this.OriginalSequence = originalSequence;
        }

        // getters
        public String TopicPath { get; }
        public IDataType DataType { get; }
        public long OriginalSequence { get; }
        public IInternalBytes Value { get; }

        /// <inheritdoc/>
        public int GetSize() {
            return TimeSeriesEditRequestSerializer.GetSize(this);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj) {
            if (this == obj) {
                return true;
            }

            // Two edits match only when path, type, original sequence and value all agree.
            var that = obj as TimeSeriesEditRequest;
            return that != null
                && TopicPath == that.TopicPath
                && DataType == that.DataType
                && OriginalSequence == that.OriginalSequence
                && Value.Equals(that.Value);
        }

        /// <inheritdoc/>
        public override int GetHashCode() {
            // The hash draws on the same four fields as Equals, so equal edits hash alike.
            int result = HashCode.Combine(
                TopicPath.GetHashCode(),
                this.OriginalSequence.GetHashCode(),
                this.DataType.GetHashCode(),
                this.Value.GetHashCode());

            return result;
        }

        /// <inheritdoc/>
        public override string ToString() {
            return string.Format("Edit(\"{0}\", {1}, {2}, {3})", 
                this.TopicPath,
                this.DataType,
                this.OriginalSequence,
                this.Value);
        }
    }
}
