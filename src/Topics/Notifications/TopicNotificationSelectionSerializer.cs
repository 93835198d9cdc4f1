/*
 * Serializes a notification selection as the conversation ID, through the injected serializer,
 * followed by the topic selector string. Reading takes both fields in the same order and passes
 * them to the constructor.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Notifications
{
    /// <summary>
    /// Serializer for topic notification selections.
    /// </summary>
    ///
    /// <since>5.5</since>
    internal sealed class TopicNotificationSelectionSerializer
        : AbstractSerializer<TopicNotificationSelection>
    {
        private readonly ConversationIdSerializer conversationIdSerializer;

        public TopicNotificationSelectionSerializer(ConversationIdSerializer conversationIdSerializer)
        {
            this.conversationIdSerializer = conversationIdSerializer
                ?? throw new ArgumentNullException(nameof(conversationIdSerializer));
        }

        public override void Write(Stream output, TopicNotificationSelection value)
        {
            conversationIdSerializer.Write(output, value.ConversationId);
            EncodedDataCodec.WriteString(output, value.TopicSelector);
        }

        /// <summary>
        /// The order must match Write. A null ID or selector is rejected by the constructor with
        /// ArgumentNullException.
        /// </summary>
        protected override TopicNotificationSelection ReadUnchecked(Stream input)
        {
            var conversationId = conversationIdSerializer.Read(input);
            var topicSelector = EncodedDataCodec.ReadString(input);

            return new TopicNotificationSelection(conversationId, topicSelector);
        }
    }
}
