using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Serializer of update stream requests.
    /// </summary>
    ///
    /// <since>5.6</since>
    internal sealed class UpdateStreamRequestSerializer
        : AbstractSerializer<UpdateStreamRequest>
    {
        /// <summary>
        /// The stream ID serializer.
        /// </summary>
        private readonly UpdateStreamIdSerializer streamIdSerializer;

        /// <summary>
        /// Returns the serialized size of the specified request.
        /// </summary>
        ///
        /// <param name="request">
        /// The request to be serialized.
        /// </param>
        ///
        /// <returns>
        /// The serialized size of the specified request.
        /// </returns>
        ///
        /// <since>5.6</since>
        public static int GetSize(UpdateStreamRequest request)
        {
            // The size is the 16-byte stream ID, plus a 4-byte length, plus the value bytes. For
            // example, a 10-byte value gives 16 + 4 + 10 = 30.
            return UpdateStreamIdSerializer.GetSize() + sizeof(int) + request.Value.Length;
        }

        public UpdateStreamRequestSerializer(UpdateStreamIdSerializer streamIdSerializer)
        {
            this.streamIdSerializer = streamIdSerializer ?? throw new ArgumentNullException(nameof(streamIdSerializer));
        }

        public override void Write(Stream output, UpdateStreamRequest request)
        {
            streamIdSerializer.Write(output, request.StreamId);
            // A length prefix comes before the raw bytes, so ReadBytes on the other side knows
            // where the value ends.
            EncodedDataCodec.WriteInt32(output, request.Value.Length);
            request.Value.CopyTo(output);
        }

        protected override UpdateStreamRequest ReadUnchecked(Stream input)
        {
            var streamId = streamIdSerializer.Read(input);
            var value = EncodedDataCodec.ReadBytes(input);

            // The array is wrapped whole, offset 0 to its full length.
            return new UpdateStreamRequest(streamId, new Bytes(value, 0, value.Length));
        }
    }
}
