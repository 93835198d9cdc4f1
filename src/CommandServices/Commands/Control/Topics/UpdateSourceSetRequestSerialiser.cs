/*
 * Writes an update source set request as conversation id, topic path and value bytes, and reads
 * them back in that order into a new UpdateSourceSetRequest.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serialiser for <see cref="UpdateSourceSetRequest"/> instances.
    /// </summary>
    internal sealed class UpdateSourceSetRequestSerialiser : AbstractSerialiser<UpdateSourceSetRequest>
    {
        private readonly Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversationIdSerialiser">Serialiser for conversation identifiers.</param>
        public UpdateSourceSetRequestSerialiser(Conversation.Conversation.ConversationIdSerialiser
            conversationIdSerialiser)
        {
            // Stored without a null check, so a null only fails once a method uses it.
            this.conversationIdSerialiser = conversationIdSerialiser;
        }

        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, UpdateSourceSetRequest value)
        {
            conversationIdSerialiser.Write(output, value.ConversationId);
            EncodedDataCodec.WriteString(output, value.TopicPath);
            // The value is written last through WriteBytes, so ReadBytes must run after the id and
            // path have been read.
            EncodedDataCodec.WriteBytes(output, value.Value);
        }

        /// <inheritdoc></inheritdoc>
        protected override UpdateSourceSetRequest ReadUnchecked(Stream input)
        {
            var conversationId = conversationIdSerialiser.Read(input);
            var topicPath = EncodedDataCodec.ReadString(input);
            var value = EncodedDataCodec.ReadBytes(input);
            return new UpdateSourceSetRequest(conversationId, topicPath, value);
        }
    }
}
