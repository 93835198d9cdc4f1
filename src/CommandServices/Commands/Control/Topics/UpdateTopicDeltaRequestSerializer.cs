using System;
using System.IO;

using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using Encoding = EvteNex.DiffusionCore.Serialization.Encoding;


namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serializer for Update Topic Delta requests.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    sealed class UpdateTopicDeltaRequestSerializer : AbstractSerializer<UpdateTopicDeltaRequest>
    {
        /// <summary>
        /// Calculate the size of the serialized request.
        /// </summary>
        /// <param name="value">The object being serialized.</param>
        /// <returns>The size.</returns>
        public static int GetSize(UpdateTopicDeltaRequest value)
        {
            // The fixed 12 covers the path prefix, the user value slot and the delta length
            // prefix, at 4 bytes each. For example, an 8-character path with a 20-byte delta gives
            // 40.
            return 12
                   + value.TopicPath.Length
                   + value.Delta.Length;
        }

        /// <see cref="ISerializer.Write"/>
        public override void Write(Stream output, UpdateTopicDeltaRequest request)
        {
            Encoding.EncodedDataCodec.WriteString(output, request.TopicPath);
            // The user value slot is always written as zero, so that the layout keeps three 4-byte
            // fields.
            Encoding.EncodedDataCodec.WriteInt32(output, 0); // Obsolete any user value.
            Encoding.EncodedDataCodec.WriteInt32(output, request.Delta.Length);
            request.Delta.CopyTo(output);
        }

        /// <summary>
        /// Performs deserialisation of instances of type <see cref="UpdateTopicDeltaRequest"/>.
        /// </summary>
        /// <param name="input">Stream to read data from.</param>
        /// <returns><see cref="UpdateTopicDeltaRequest"/>.</returns>
        /// <see cref="AbstractSerializer{T}.Read(Stream)"/>
        protected override UpdateTopicDeltaRequest ReadUnchecked(Stream input)
        {
            var topicPath = Encoding.EncodedDataCodec.ReadString(input);
            // This field is consumed only to advance past the user value slot.
            var _ = Encoding.EncodedDataCodec.ReadInt32(input);
            var delta = Encoding.EncodedDataCodec.ReadBytes(input);
            return new UpdateTopicDeltaRequest(
                topicPath,
                new Bytes(delta, 0, delta.Length));
        }
    }
}
