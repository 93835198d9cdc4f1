/*
 * Writes a topic descendant event as its conversation id, topic path and one notification-type
 * byte, then reads those three fields back in the same order to rebuild the event.
 * NotificationTypeConverter maps the notification type in both directions.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serialiser for TopicDescendantEvents.
    /// </summary>
    internal sealed class TopicDescendantEventSerialiser : AbstractSerialiser<TopicDescendantEvent>
    {
        private readonly Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversationIdSerialiser">Serialiser for conversation identifiers.</param>
        public TopicDescendantEventSerialiser(Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser)
        {
            // A null id serialiser is rejected here at construction instead of failing on first
            // use.
            this.conversationIdSerialiser = conversationIdSerialiser ?? throw new ArgumentNullException(nameof(conversationIdSerialiser));
        }

        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, TopicDescendantEvent value)
        {
            conversationIdSerialiser.Write(output, value.ConversationId);
            EncodedDataCodec.WriteString(output, value.TopicPath);
            EncodedDataCodec.WriteByte(output, NotificationTypeConverter.ToByte(value.NotificationType));
        }

        /// <inheritdoc></inheritdoc>
        protected override TopicDescendantEvent ReadUnchecked(Stream input)
        {
            var conversationId = conversationIdSerialiser.Read(input);
            var topicPath = EncodedDataCodec.ReadString(input);
            Client.Features.Control.Topics.NotificationType notificationType;

            try
            {
                // The converter signals a byte it does not map with ArgumentException. Wrapping it
                // as InvalidDataException reports it as bad input data and keeps the original as
                // the inner exception.
                notificationType = NotificationTypeConverter.FromByte(EncodedDataCodec.ReadByte(input));
            }
            catch (ArgumentException e)
            {
                throw new InvalidDataException(e.Message, e);
            }

            // The event constructor throws ArgumentNullException if the id or path read is null,
            // and that throw is not wrapped.
            return new TopicDescendantEvent(conversationId, topicPath, notificationType);
        }
    }
}
