/*
 * Turns descendant-topic notification events into bytes and back. Writing puts the conversation ID
 * through the injected serializer, then the topic path as a string, then the notification type as
 * one byte. Reading takes the same fields in the same order and rebuilds the event through its
 * constructor, so Write and ReadUnchecked must change together.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Notifications
{
    /// <summary>
    /// Serializer for notifications for descendant topics.
    /// </summary>
    ///
    /// <since>5.5</since>
    internal sealed class TopicDescendantEventSerializer : AbstractSerializer<TopicDescendantEvent>
    {
        private readonly ConversationIdSerializer conversationIdSerializer;

        public TopicDescendantEventSerializer(ConversationIdSerializer conversationIdSerializer)
        {
            this.conversationIdSerializer = conversationIdSerializer
                ?? throw new ArgumentNullException(nameof(conversationIdSerializer));
        }

        /// <summary>
        /// The field order here is the wire format, and ReadUnchecked relies on it.
        /// </summary>
        public override void Write(Stream output, TopicDescendantEvent value)
        {
            conversationIdSerializer.Write(output, value.ConversationId);
            EncodedDataCodec.WriteString(output, value.TopicPath);
            EncodedDataCodec.WriteByte(output, value.NotificationType.ToByte());
        }

        protected override TopicDescendantEvent ReadUnchecked(Stream input)
        {
            var conversationId = conversationIdSerializer.Read(input);
            var topicPath = EncodedDataCodec.ReadString(input);
            var notificationType = ReadNotificationType(input);

            return new TopicDescendantEvent(conversationId, topicPath, notificationType);
        }

        /// <summary>
        /// FromByte accepts only bytes 0 to 3, so a byte of 4 throws ArgumentException. Rethrowing
        /// it as InvalidDataException reports it as malformed input and keeps the original as the
        /// inner exception.
        /// </summary>
        private Client.Features.Control.Topics.NotificationType ReadNotificationType(Stream input)
        {
            try
            {
                return NotificationTypeConverter.FromByte(EncodedDataCodec.ReadByte(input));
            }
            catch (ArgumentException ex)
            {
                throw new InvalidDataException(ex.Message, ex);
            }
        }
    }
}
