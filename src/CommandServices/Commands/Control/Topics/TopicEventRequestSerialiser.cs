/*
 * Writes a topic event request as topic path, one byte for the event type, then conversation id.
 * It reads the same three fields back in that order into a new TopicEventRequest.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// A serialiser for <see cref="TopicEventRequest"/>.
    /// </summary>
    internal class TopicEventRequestSerialiser : AbstractSerialiser<TopicEventRequest>
    {
        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, TopicEventRequest value)
        {
            EncodedDataCodec.WriteString(output, value.TopicPath);
            // The event type goes on the wire as its underlying value cast to a byte.
            EncodedDataCodec.WriteByte(output, (byte)value.EventType);
            theConversationIdSerialiser.Write(output, value.ConversationId);
        }

        /// <inheritdoc></inheritdoc>
        protected override TopicEventRequest ReadUnchecked(Stream input)
        {
            var topicPath = EncodedDataCodec.ReadString(input);
            // The byte is cast straight back to TopicEventType, the inverse of the cast in Write.
            var eventType = (TopicEventType)EncodedDataCodec.ReadByte(input);
            var conversationId = theConversationIdSerialiser.Read(input);
            // Here the constructor argument order matches the wire order.
            return new TopicEventRequest(topicPath, eventType, conversationId);
        }

        /// <summary>
        /// Write and ReadUnchecked both use this for the trailing conversation id.
        /// </summary>
        private readonly Conversation.Conversation.ConversationIdSerialiser theConversationIdSerialiser;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversationIdSerialiser">A serialiser for a conversation identifier.</param>
        public TopicEventRequestSerialiser(Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser)
        {
            theConversationIdSerialiser = conversationIdSerialiser;
        }
    }
}
