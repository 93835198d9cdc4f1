using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.TimeSeries.Update {

    /// <summary>
    /// Time series append request.
    /// </summary>
    internal sealed class TimeSeriesTimestampAppendRequest : TimeSeriesAppendRequest {

        /// <summary>
        /// Creates an instance of <see cref="TimeSeriesTimestampAppendRequest"/>
        /// with the specified arguments.
        /// </summary>
        /// <param name="topicPath">The event stream topic path.</param>
        /// <param name="dataType">The data type for the event stream topic.</param>
        /// <param name="value">The internal event value.</param>
        /// <param name="timestamp">The timestamp for the internal event.</param>
        public TimeSeriesTimestampAppendRequest(
            string topicPath,
            IDataType dataType,
            IInternalBytes value,
            long timestamp) : base(topicPath, dataType, value) {
            // The timestamp is kept beside the inherited fields; the base constructor has already
            // rejected null path, type and value.
            Timestamp = timestamp;
        }

        /// <summary>
        /// The explicit timestamp for the internal event.
        /// </summary>
        public long Timestamp { get; }

        /// <inheritdoc />
        public int GetSize() {
            return TimeSeriesTimestampAppendRequestSerializer.GetSize(this);
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            if (this == obj) {
                return true;
            }

            // An exact type match stops a plain append request from comparing equal to a
            // timestamped one with the same base fields.
            if (obj == null || GetType() != obj.GetType()) {
                return false;
            }

            // The base check compares path, data type and value; only the timestamp is left for
            // this class to compare.
            if (!base.Equals(obj)) {
                return false;
            }

            var that = (TimeSeriesTimestampAppendRequest) obj;
            return this.Timestamp == that.Timestamp;
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            var result = base.GetHashCode();
            // The timestamp is folded into the base hash so requests that differ only by timestamp
            // tend to land in different buckets.
            result = HashCode.Combine(result, this.Timestamp.GetHashCode());

            return result;
        }

        /// <inheritdoc />
        public override string ToString() {
            return string.Format(
                "AppendTimestamp(\"{0}\", {1}, {2}, {3})",
                this.TopicPath, this.DataType, this.Value, this.Timestamp);
        }
    }
}
