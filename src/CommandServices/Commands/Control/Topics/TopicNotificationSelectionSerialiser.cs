/*
 * Writes a topic notification selection as its conversation id followed by its topic selector and
 * reads them back in that order. Both field serialisers are required at construction, and the two
 * methods share them.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.CommandServices.Serialisers;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialisation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serialiser for <see cref="TopicNotificationSelection"/>s.
    /// </summary>
    internal sealed class TopicNotificationSelectionSerialiser : AbstractSerialiser<TopicNotificationSelection>
    {
        private readonly Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser;
        private readonly TopicSelectorSerialiser topicSelectorSerialiser;

        /// <summary>
        /// Constructs a TopicNotificationSelectionSerialiser.
        /// </summary>
        /// <param name="conversationIdSerialiser">Serialiser for conversation identifiers.</param>
        /// <param name="topicSelectorSerialiser">Serialiser for selectors.</param>
        public TopicNotificationSelectionSerialiser(Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser,
            TopicSelectorSerialiser topicSelectorSerialiser)
        {
            // Null serialisers throw ArgumentNullException here, so Write and ReadUnchecked can
            // use the fields without checks.
            this.conversationIdSerialiser = conversationIdSerialiser ?? throw new ArgumentNullException(nameof(conversationIdSerialiser));
            this.topicSelectorSerialiser = topicSelectorSerialiser ?? throw new ArgumentNullException(nameof(topicSelectorSerialiser));
        }

        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, TopicNotificationSelection value)
        {
            conversationIdSerialiser.Write(output, value.ConversationId);
            // The selector follows the id directly, and ReadUnchecked depends on this order.
            topicSelectorSerialiser.Write(output, value.TopicSelector);
        }

        /// <inheritdoc></inheritdoc>
        protected override TopicNotificationSelection ReadUnchecked(Stream input)
        {
            var conversationId = conversationIdSerialiser.Read(input);
            var internalTopicSelector = topicSelectorSerialiser.Read(input);
            // TopicNotificationSelection rejects a null id or selector, so a null from either read
            // throws ArgumentNullException from its constructor.
            return new TopicNotificationSelection(conversationId, internalTopicSelector);
        }
    }
}
