using System;
using System.IO;

using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using Encoding = EvteNex.DiffusionCore.Serialization.Encoding;


namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serializer for Update Topic requests.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    sealed class UpdateTopicSetRequestSerializer : AbstractSerializer<UpdateTopicSetRequest>
    {
        /// <summary>
        /// Calculate the size of the serialized request.
        /// </summary>
        /// <param name="request">The object being serialized.</param>
        /// <returns>The size.</returns>
        public static int GetSize(UpdateTopicSetRequest request)
        {
            // The fixed 8 covers the path prefix and the value length prefix. For example, a
            // 3-character path with a 7-byte value gives 18.
            return 8
                   + request.TopicPath.Length
                   + request.Value.Length;
        }

        /// <see cref="ISerializer.Write"/>
        public override void Write(Stream output, UpdateTopicSetRequest request)
        {
            Encoding.EncodedDataCodec.WriteString(output, request.TopicPath);
            // The length prefix must come before the raw bytes so that ReadBytes can rebuild the
            // value.
            Encoding.EncodedDataCodec.WriteInt32(output, request.Value.Length);
            request.Value.CopyTo(output);
        }

        /// <summary>
        /// Performs deserialisation of instances of type <see cref="UpdateTopicSetRequest"/>.
        /// </summary>
        /// <param name="input">Stream to read data from.</param>
        /// <returns><see cref="UpdateTopicSetRequest"/>.</returns>
        /// <see cref="AbstractSerializer{T}.Read(Stream)"/>
        protected override UpdateTopicSetRequest ReadUnchecked(Stream input)
        {
            var topicPath = Encoding.EncodedDataCodec.ReadString(input);
            // There is no user value slot in this layout, unlike the delta request.
            var value = Encoding.EncodedDataCodec.ReadBytes(input);
            return new UpdateTopicSetRequest(
                topicPath,
                new Bytes(value, 0, value.Length));
        }
    }
}
