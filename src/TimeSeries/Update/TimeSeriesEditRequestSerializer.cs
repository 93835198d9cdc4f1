using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System.IO;

namespace EvteNex.ClientInterface.TimeSeries.Update {

    /// <summary>
    /// Serializes time series edit requests
    /// </summary>
    internal sealed class TimeSeriesEditRequestSerializer : EvteNex.DiffusionCore.Serialization.AbstractSerializer<TimeSeriesEditRequest> {
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Returns an estimation of how many bytes the given request will take on the wire. Should be as exact as possible.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The estimated serialized message size (in bytes).</returns>
        public static int GetSize(TimeSeriesEditRequest request) {
            // Twenty is the twelve bytes of length prefixes plus eight for the original sequence;
            // a 5-char path, 6-char type and 10-byte value give 41.
            return
                20 +                                                // topicPath, dataType and value lengths and request.originalSequence
                request.TopicPath.Length +                          // request.topicPath
                request.DataType.TypeName.Length +                  // request.dataType
                request.Value.Length;                               // request.value
        }

        public TimeSeriesEditRequestSerializer(IDataTypes dataTypes) {
            this.dataTypes = dataTypes;
        }

        public override void Write(Stream output, TimeSeriesEditRequest request) {
            EncodedDataCodec.WriteString(output, request.TopicPath);
            EncodedDataCodec.WriteString(output, request.DataType.TypeName);
            // The original sequence sits between the type name and the value, and ReadUnchecked
            // reads it at the same place.
            EncodedDataCodec.WriteInt64(output, request.OriginalSequence);
            EncodedDataCodec.WriteInt32(output, request.Value.Length);
            request.Value.CopyTo(output);
        }

        protected override TimeSeriesEditRequest ReadUnchecked(Stream input) {
            var topicPath = EncodedDataCodec.ReadString(input);
            var dataType = this.dataTypes.Get(EncodedDataCodec.ReadString(input));
            // The sequence must be read before the value bytes, mirroring the order in Write.
            var originalSequence = EncodedDataCodec.ReadInt64(input);
            byte[] bytes = EncodedDataCodec.ReadBytes(input);
            return new TimeSeriesEditRequest(topicPath, dataType, originalSequence, new Bytes(bytes, 0, bytes.Length));
        }
    }
}
