using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TimeSeries.Update {

    /// <summary>
    /// Serializer for <see cref="TimeSeriesTimestampAppendRequest"/> object
    /// </summary>
    internal sealed class TimeSeriesTimestampAppendRequestSerializer : EvteNex.DiffusionCore.Serialization.AbstractSerializer<TimeSeriesTimestampAppendRequest> {
        private readonly IDataTypes dataTypes;
        private readonly TimeSeriesAppendRequestSerializer timeSeriesAppendRequestSerializer;

        /// <summary>
        /// Returns an estimation of how many bytes the given request will take on the wire. Should be as exact as possible.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The estimated serialized message size (in bytes).</returns>
        public static int GetSize(TimeSeriesTimestampAppendRequest request) {
            // The base estimate plus eight bytes for the 64-bit timestamp; a 5-char path, 6-char
            // type name and 10-byte value give 12+5+6+10+8 = 41.
            return
                12 +                                                // topicPath, dataType and value lengths
                request.TopicPath.Length +                          // request.topicPath
                request.DataType.TypeName.Length +                  // request.dataType
                request.Value.Length +                              // request.value
                8;                                                  // request.timestamp
        }

        public TimeSeriesTimestampAppendRequestSerializer(IDataTypes dataTypes, TimeSeriesAppendRequestSerializer timeSeriesAppendRequestSerializer) {
            this.dataTypes = dataTypes;
            this.timeSeriesAppendRequestSerializer = timeSeriesAppendRequestSerializer;
        }

        public override void Write(System.IO.Stream output, TimeSeriesTimestampAppendRequest value) {
            // The base append fields are written first and the timestamp last, so ReadUnchecked
            // must read the timestamp after the value bytes.
            this.timeSeriesAppendRequestSerializer.Write(output, value);
            EncodedDataCodec.WriteInt64(output, value.Timestamp);
        }

        protected override TimeSeriesTimestampAppendRequest ReadUnchecked(System.IO.Stream input) {
            // Field order here must match Write: path, type name, length-prefixed value, then
            // timestamp.
            var topicPath = EncodedDataCodec.ReadString(input);
            var dataType = this.dataTypes.Get(EncodedDataCodec.ReadString(input));
            byte[] bytes = EncodedDataCodec.ReadBytes(input);
            var timestamp = EncodedDataCodec.ReadInt64(input);
            // The value wraps the whole array read from the stream, offset zero to its full
            // length.
            return new TimeSeriesTimestampAppendRequest(topicPath, dataType, new Bytes(bytes, 0, bytes.Length), timestamp);
        }
    }
}
