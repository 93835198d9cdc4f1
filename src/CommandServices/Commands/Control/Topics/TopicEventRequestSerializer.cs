using System.IO;

using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialization;
using static EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serializer for Topic Event requests.
    /// </summary>
    class TopicEventRequestSerializer : AbstractSerializer<TopicEventRequest>
    {
        /// <summary>
        /// Serializer for Conversation Ids.
        /// </summary>
        private readonly ConversationIdSerializer theConversationIdSerializer;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversationIdSerializer">Serializer for Conversation Ids.</param>
        public TopicEventRequestSerializer(ConversationIdSerializer conversationIdSerializer)
        {
            theConversationIdSerializer = conversationIdSerializer;
        }

        /// <see cref="ISerializer.Write"/>
        public override void Write(Stream output, TopicEventRequest value)
        {
            // The write order here (path, event type byte, conversation id) must match the read
            // order in ReadUnchecked, because the fields carry no tags.
            WriteString(output, value.TopicPath);
            // The event type goes out as a single byte, so its underlying value must fit in 0 to
            // 255 or it is truncated.
            WriteByte(output, (byte)value.EventType);
            theConversationIdSerializer.Write(output, value.ConversationId);
        }

        /// <summary>
        /// Performs deserialisation of instances of type <see cref="TopicEventRequest"/>.
        /// </summary>
        /// <param name="input">Stream to read data from.</param>
        /// <returns>The Topic Event request read from the stream.</returns>
        /// <see cref="AbstractSerializer{T}.Read(Stream)"/>
        protected override TopicEventRequest ReadUnchecked(Stream input)
        {
            var topicPath = ReadString(input);
            // The byte is cast back without a range check, so an unknown byte yields an enum value
            // with no named member.
            var eventType = (TopicEventType)ReadByte(input);
            var conversationId = theConversationIdSerializer.Read(input);
            return new TopicEventRequest(topicPath, eventType, conversationId);
        }
    }
}
