/*
 * Writes a topic notification event as conversation id, topic path, one notification-type byte and
 * the topic specification, then reads the four fields back in that order to rebuild the event. The
 * id and specification are handled by serialisers given at construction, and both must be
 * non-null. The path and the byte go through EncodedDataCodec.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.TopicDetails.Details.Info;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serialiser for TopicNotificationEvents'.
    /// </summary>
    internal sealed class TopicNotificationEventSerialiser : AbstractSerialiser<TopicNotificationEvent>
    {
        private readonly Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser;

        private readonly TopicSpecificationSerialiser topicSpecificationSerialiser;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversationIdSerialiser">Serialiser for conversation identifiers.</param>
        /// <param name="topicSpecificationSerialiser">Serialiser for topic specifications.</param>
        public TopicNotificationEventSerialiser(Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser, TopicSpecificationSerialiser topicSpecificationSerialiser)
        {
            this.conversationIdSerialiser = conversationIdSerialiser ?? throw new ArgumentNullException(nameof(conversationIdSerialiser));
            this.topicSpecificationSerialiser = topicSpecificationSerialiser ?? throw new ArgumentNullException(nameof(topicSpecificationSerialiser));
        }

        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, TopicNotificationEvent value)
        {
            conversationIdSerialiser.Write(output, value.ConversationId);
            EncodedDataCodec.WriteString(output, value.TopicPath);
            // NotificationTypeConverter maps the notification type to its byte instead of a plain
            // cast, and FromByte reverses it on read.
            EncodedDataCodec.WriteByte(output, NotificationTypeConverter.ToByte(value.NotificationType));
            topicSpecificationSerialiser.Write(output, value.TopicSpecification);
        }

        /// <inheritdoc></inheritdoc>
        protected override TopicNotificationEvent ReadUnchecked(Stream input)
        {
            var conversationId = conversationIdSerialiser.Read(input);
            var topicPath = EncodedDataCodec.ReadString(input);
            Client.Features.Control.Topics.NotificationType notificationType;

            try
            {
                // An ArgumentException from the converter for an unmapped byte becomes
                // InvalidDataException, so a malformed stream reports as a data error and keeps
                // the cause inside.
                notificationType = NotificationTypeConverter.FromByte(EncodedDataCodec.ReadByte(input));
            }
            catch (ArgumentException e)
            {
                throw new InvalidDataException(e.Message, e);
            }

            // The specification comes last, after the byte, mirroring Write.
            var topicSpecification = topicSpecificationSerialiser.Read(input);

            // The constructor rejects a null id, path or specification with ArgumentNullException.
            return new TopicNotificationEvent(conversationId, topicPath, notificationType, topicSpecification);
        }
    }
}
