/*
 * Serializes topic notification events as the conversation ID, then the topic path string, then
 * the notification type as one byte, then the topic specification. The ID and specification go
 * through two injected serializers, and the path and type go through EncodedDataCodec. Reading
 * consumes the same four fields in the same order before calling the event constructor, so both
 * methods define one wire format and must change together.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.ClientInterface.TopicDetails.Details.Info;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

// ReSharper disable CheckNamespace
namespace EvteNex.ClientInterface.Topics.Notifications
{
    /// <summary>
    /// Serializer for topic notification events.
    /// </summary>
    ///
    /// <since>5.5</since>
    internal sealed class TopicNotificationEventSerializer
        : AbstractSerializer<TopicNotificationEvent>
    {
        private readonly ConversationIdSerializer conversationIdSerializer;
        private readonly TopicSpecificationSerializer topicSpecificationSerializer;

        public TopicNotificationEventSerializer(
            ConversationIdSerializer conversationIdSerializer,
            TopicSpecificationSerializer topicSpecificationSerializer)
        {
            this.conversationIdSerializer = conversationIdSerializer
                ?? throw new ArgumentNullException(nameof(conversationIdSerializer));
            this.topicSpecificationSerializer = topicSpecificationSerializer
                ?? throw new ArgumentNullException(nameof(topicSpecificationSerializer));
        }

        /// <summary>
        /// The first three fields match the descendant event format, so the two formats differ only
        /// by this trailing specification.
        /// </summary>
        public override void Write(Stream output, TopicNotificationEvent value)
        {
            conversationIdSerializer.Write(output, value.ConversationId);
            EncodedDataCodec.WriteString(output, value.TopicPath);
            EncodedDataCodec.WriteByte(output, value.NotificationType.ToByte());
            topicSpecificationSerializer.Write(output, value.TopicSpecification);
        }

        /// <summary>
        /// Each read consumes its field from the stream, so the order must match Write. The
        /// constructor then rejects a null conversation ID, path or specification with
        /// ArgumentNullException.
        /// </summary>
        protected override TopicNotificationEvent ReadUnchecked(Stream input)
        {
            var conversationId = conversationIdSerializer.Read(input);
            var topicPath = EncodedDataCodec.ReadString(input);
            var notificationType = ReadNotificationType(input);
            var topicSpecification = topicSpecificationSerializer.Read(input);

            return new TopicNotificationEvent(
                conversationId, topicPath, notificationType, topicSpecification);
        }

        /// <summary>
        /// A byte above 3 makes FromByte throw ArgumentException, which is rethrown as
        /// InvalidDataException with the original kept as the inner exception. Bytes 0 to 3 cast
        /// straight to NotificationType.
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
