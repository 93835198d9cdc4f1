using System;
using System.IO;

using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using Encoding = EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serializer for Update Source Delta requests.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    sealed class UpdateSourceDeltaRequestSerializer : AbstractSerializer<UpdateSourceDeltaRequest>
    {
        /// <summary>
        /// Calculate the size of the serialized request.
        /// </summary>
        /// <param name="value">The object being serialized.</param>
        /// <returns>The size.</returns>
        public static int GetSize(UpdateSourceDeltaRequest value)
        {
            // The fixed 12 covers the three 4-byte length or int fields written in Write. For
            // example, a 5-character path with a 10-byte delta gives the conversation id size plus
            // 27. The path length counts characters, so this is only an estimate when the path is
            // not single-byte text.
            return ConversationIdSerializer.GetSize()
                   + 12
                   + value.TopicPath.Length
                   + value.Delta.Length;
        }

        /// <summary>
        /// Serializer for Conversation Ids.
        /// </summary>
        private readonly ConversationIdSerializer conversationIdSerializer;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversationIdSerializer">Serializer for Conversation Ids.</param>
        public UpdateSourceDeltaRequestSerializer(ConversationIdSerializer conversationIdSerializer)
        {
            this.conversationIdSerializer = conversationIdSerializer;
        }

        /// <see cref="ISerializer.Write"/>
        public override void Write(Stream output, UpdateSourceDeltaRequest request)
        {
            conversationIdSerializer.Write(output, request.ConversationId);
            Encoding.EncodedDataCodec.WriteString(output, request.TopicPath);
            // A zero always fills the slot for the user value, so that the field layout still
            // matches what readers expect.
            Encoding.EncodedDataCodec.WriteInt32(output, 0); // Obsolete any user value.
            // This length prefix is what lets ReadBytes recover the delta in ReadUnchecked.
            Encoding.EncodedDataCodec.WriteInt32(output, request.Delta.Length);
            request.Delta.CopyTo(output);
        }

        /// <summary>
        /// Performs deserialisation of instances of type <see cref="UpdateSourceDeltaRequest"/>.
        /// </summary>
        /// <param name="input">Stream to read data from.</param>
        /// <returns><see cref="UpdateSourceDeltaRequest"/>.</returns>
        /// <see cref="AbstractSerializer{T}.Read(Stream)"/>
        protected override UpdateSourceDeltaRequest ReadUnchecked(Stream input)
        {
            var conversationId = conversationIdSerializer.Read(input);
            var topicPath = Encoding.EncodedDataCodec.ReadString(input);
            // The user value slot must still be read to keep the stream aligned, but its content
            // is discarded.
            var _ = Encoding.EncodedDataCodec.ReadInt32(input);
            var delta = Encoding.EncodedDataCodec.ReadBytes(input);
            return new UpdateSourceDeltaRequest(
                conversationId,
                topicPath,
                new Bytes(delta, 0, delta.Length));
        }
    }
}
