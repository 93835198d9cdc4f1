using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Session {
    /// <summary>
    /// A serializer for instances of <see cref="IInternalSessionId"/>
    /// </summary>
    internal sealed class SessionIdSerializer : AbstractSerializer<IInternalSessionId> {
        /// <summary>
        /// Gets the encoded length (in bytes) of instances of <see cref="IInternalSessionId"/>.
        /// </summary>
        /// <returns>The encoded length (in bytes)</returns>
        public static int GetSize() {
            // This must match Write: two Int64 values of 8 bytes each.
            return 16;
        }

        protected override IInternalSessionId ReadUnchecked(Stream input) {
            // Session IDs consist of two signed 64-bit integers, written first the 'instance' then the 'value'.
            var serverInstanceId = EncodedDataCodec.ReadInt64(input);
            // The read order must match Write: instance first, then value.
            var valueId = EncodedDataCodec.ReadInt64(input);

            return new SessionId(serverInstanceId, valueId);
        }

        /// <summary>
        /// Writes through EncodedDataCodec, unlike the fixed big-endian layout read by
        /// SessionId.FromStream.
        /// </summary>
        public override void Write(Stream output, IInternalSessionId sessionId) {
            // Write the instance server id
            EncodedDataCodec.WriteInt64(output, sessionId.ServerInstance);
            // Write the client side session id
            EncodedDataCodec.WriteInt64(output, sessionId.Value);
        }
    }
}
