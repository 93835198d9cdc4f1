using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System.IO;

namespace EvteNex.ClientInterface.TimeSeries.Update {

    /// <summary>
    /// Serializer for <see cref="TimeSeriesAppendRequest"/> object
    /// </summary>
    internal sealed class TimeSeriesAppendRequestSerializer : EvteNex.DiffusionCore.Serialization.AbstractSerializer<TimeSeriesAppendRequest> {
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Returns an estimation of how many bytes the given request will take on the wire. Should be as exact as possible.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The estimated serialized message size (in bytes).</returns>
        public static int GetSize(TimeSeriesAppendRequest request) {
            // Twelve covers the length prefixes of path, type name and value; a 5-char path,
            // 6-char type and 10-byte value give 33.
            return
                12 +                                                // topicPath, dataType and value lengths
                request.TopicPath.Length +                          // request.topicPath
                request.DataType.TypeName.Length +                  // request.dataType
                request.Value.Length;                               // request.value
        }

        public TimeSeriesAppendRequestSerializer(IDataTypes dataTypes) {
            this.dataTypes = dataTypes;
        }

        /// <summary>
        /// Path and type name go first, then an Int32 length and the raw value bytes, matching what
        /// ReadUnchecked expects.
        /// </summary>
        public override void Write(Stream output, TimeSeriesAppendRequest request) {
            EncodedDataCodec.WriteString(output, request.TopicPath);
            EncodedDataCodec.WriteString(output, request.DataType.TypeName);
            // The length is written apart from the bytes so the reader's ReadBytes can find where
            // the value ends.
            EncodedDataCodec.WriteInt32(output, request.Value.Length);
            request.Value.CopyTo(output);
        }

        protected override TimeSeriesAppendRequest ReadUnchecked(Stream input) {
            var topicPath = EncodedDataCodec.ReadString(input);
            // The type is looked up by the name written on the wire, so both sides must know that
            // type name.
            var dataType = this.dataTypes.Get(EncodedDataCodec.ReadString(input));
            byte[] bytes = EncodedDataCodec.ReadBytes(input);
            return new TimeSeriesAppendRequest(topicPath, dataType, new Bytes(bytes, 0, bytes.Length));
        }
    }
}
