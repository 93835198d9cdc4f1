/*
 * Writes an update source delta request as conversation id, topic path, a 32-bit delta id and the
 * delta bytes, and reads the four fields back in the same order.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serialiser for <see cref="UpdateSourceDeltaRequest"/> instances.
    /// </summary>
    internal sealed class UpdateSourceDeltaRequestSerialiser : AbstractSerialiser<UpdateSourceDeltaRequest>
    {
        /// <summary>
        /// Stored without a null check, so a null here fails only when Write or ReadUnchecked first
        /// uses it.
        /// </summary>
        private readonly Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversationIdSerialiser">Serialiser for conversation identifiers.</param>
        public UpdateSourceDeltaRequestSerialiser(Conversation.Conversation.ConversationIdSerialiser
            conversationIdSerialiser)
        {
            this.conversationIdSerialiser = conversationIdSerialiser;
        }

        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, UpdateSourceDeltaRequest value)
        {
            conversationIdSerialiser.Write(output, value.ConversationId);
            EncodedDataCodec.WriteString(output, value.TopicPath);
            // The delta id is a fixed 32-bit field between the path and the bytes, so the bytes
            // cannot be read until it has been consumed.
            EncodedDataCodec.WriteInt32(output, value.DeltaId);
            EncodedDataCodec.WriteBytes(output, value.Delta);
        }

        /// <inheritdoc></inheritdoc>
        protected override UpdateSourceDeltaRequest ReadUnchecked(Stream input)
        {
            var conversationId = conversationIdSerialiser.Read(input);
            var topicPath = EncodedDataCodec.ReadString(input);
            var deltaId = EncodedDataCodec.ReadInt32(input);
            var delta = EncodedDataCodec.ReadBytes(input);
            // The constructor argument order matches the wire order.
            return new UpdateSourceDeltaRequest(conversationId, topicPath, deltaId, delta);
        }
    }
}
