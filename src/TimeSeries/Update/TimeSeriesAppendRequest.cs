using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using System;

namespace EvteNex.ClientInterface.TimeSeries.Update {

    /// <summary>
    /// Time series append request.
    /// </summary>
    internal class TimeSeriesAppendRequest : IRequest {

        /// <summary>
        /// Creates an instance of <see cref="TimeSeriesAppendRequest"/>
        /// with the specified arguments.
        /// </summary>
        /// <param name="topicPath">The event stream topic path.</param>
        /// <param name="dataType">The data type for the event stream topic.</param>
        /// <param name="value">The internal event value.</param>
        public TimeSeriesAppendRequest(
            string topicPath,
            IDataType dataType,
            IInternalBytes value) {
            // Null path, type or value is refused here, so Equals, GetHashCode and GetSize can use
            // them without null checks.
            this.TopicPath = topicPath ?? throw new ArgumentNullException(nameof(topicPath));
            this.DataType = dataType ?? throw new ArgumentNullException(nameof(dataType));
            this.Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        // getters

        public String TopicPath { get; }
        public IDataType DataType { get; }
        public IInternalBytes Value { get; }

        /// <inheritdoc />
        public int GetSize() {
            return TimeSeriesAppendRequestSerializer.GetSize(this);
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            if (this == obj) {
                return true;
            }

            // The "as" cast accepts subclasses, so a timestamped request can equal a plain one
            // when compared from this side.
            var that = obj as TimeSeriesAppendRequest;

            // Path is compared by string value, data type by reference-style equality, value by
            // its own Equals.
            return that != null
                && this.TopicPath == that.TopicPath
                && this.DataType == that.DataType
                && this.Value.Equals(that.Value);
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            // Every field used in Equals feeds the hash, keeping equal requests on equal hashes.
            return HashCode.Combine(TopicPath.GetHashCode(), this.DataType.GetHashCode(), this.Value.GetHashCode());
        }

        /// <inheritdoc />
        public override string ToString() {
            return string.Format("Append(\"{0}\", {1}, {2})", this.TopicPath, this.DataType, this.Value);
        }
    }
}
