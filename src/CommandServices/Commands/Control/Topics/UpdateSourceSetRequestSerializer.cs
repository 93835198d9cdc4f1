using System;
using System.IO;

using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using static EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serializer for Update Source Set requests.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    sealed class UpdateSourceSetRequestSerializer : AbstractSerializer<UpdateSourceSetRequest>
    {
        /// <summary>
        /// Calculate the size of the serialized request.
        /// </summary>
        /// <param name="request">The object being serialized.</param>
        /// <returns>The size.</returns>
        public static int GetSize(UpdateSourceSetRequest request)
        {
            // The fixed 8 covers two 4-byte prefixes, for the path and the value. For example, a
            // 4-character path with a 100-byte value gives the conversation id size plus 112.
            // Unlike the delta form, there is no user value slot here.
            return ConversationIdSerializer.GetSize()
                   + 8
                   + request.TopicPath.Length
                   + request.Value.Length;
        }

        /// <summary>
        /// Serializer for Conversation Ids.
        /// </summary>
        private readonly ConversationIdSerializer conversationIdSerializer;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversationIdSerializer">Serializer for Conversation Ids.</param>
        public UpdateSourceSetRequestSerializer(ConversationIdSerializer conversationIdSerializer)
        {
            this.conversationIdSerializer = conversationIdSerializer;
        }

        /// <see cref="ISerializer.Write"/>
        public override void Write(Stream output, UpdateSourceSetRequest request)
        {
            // The field order here must match ReadUnchecked exactly.
            conversationIdSerializer.Write(output, request.ConversationId);
            WriteString(output, request.TopicPath);
            // The length prefix lets the reader recover the value with ReadBytes.
            WriteInt32(output, request.Value.Length);
            request.Value.CopyTo(output);
        }

        /// <summary>
        /// Performs deserialisation of instances of type <see cref="UpdateSourceSetRequest"/>.
        /// </summary>
        /// <param name="input">Stream to read data from.</param>
        /// <returns><see cref="UpdateSourceSetRequest"/>.</returns>
        /// <see cref="AbstractSerializer{T}.Read(Stream)"/>
        protected override UpdateSourceSetRequest ReadUnchecked(Stream input)
        {
            var conversationId = conversationIdSerializer.Read(input);
            var topicPath = ReadString(input);
            var value = ReadBytes(input);
            return new UpdateSourceSetRequest(
                conversationId,
                topicPath,
                new Bytes(value, 0, value.Length));
        }
    }
}
