using System;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.TopicSelectors;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// A selection of topics for which notifications are requested, together with the conversation
    /// that receives them.
    /// 
    /// <p>Immutable.</p>
    /// </summary>
    /// <userdoc>
    /// - No object identity.
    /// - Two instances are equal if their conversation identifiers and selectors are equal.
    /// - Immutable and safe to pass between threads.
    /// </userdoc>
    internal sealed class TopicNotificationSelection
    {
        /// <summary>
        /// Gets the conversation id of the subscription.
        /// </summary>
        /// <value>The conversation identifier.</value>
        public ConversationId ConversationId { get; }

        /// <summary>
        /// Gets the note subscription selection.
        /// </summary>
        /// <value>The note subscription selection.</value>
        public IInternalTopicSelector TopicSelector { get; }

        /// <summary>
        /// Create a topic note subscription selection.
        /// </summary>
        /// <param name="conversationId">The subscription callback conversation id.</param>
        /// <param name="topicSelector">The topic selector.</param>
        /// <exception cref="ArgumentException">if either argument are <see langword="null"/>.</exception>
        public TopicNotificationSelection(ConversationId conversationId, IInternalTopicSelector topicSelector)
        {
            // Both values are required so that Equals and GetHashCode can use them without null
            // checks.
            ConversationId = conversationId ?? throw new ArgumentNullException(nameof(conversationId));
            TopicSelector = topicSelector ?? throw new ArgumentNullException(nameof(topicSelector));
        }

        /// <summary>
        /// Calculates the value of the hash code of this object.
        /// </summary>
        /// <returns>Returns an integer hash code.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same two fields that Equals compares.
            return HashCode.Calculate<object>(ConversationId, TopicSelector);
        }

        /// <summary>
        /// Determines whether this object is equal to another by conversation identifier and selector.
        /// </summary>
        /// <param name="obj">The obj object to compare with the current object.</param>
        /// <returns>
        ///   <c>true</c> if the specified object  is equal to the current object; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Reference equality short-cuts the common case of comparing an instance with itself.
            if (obj == this)
            {
                return true;
            }
            if (!(obj is TopicNotificationSelection other))
            {
                return false;
            }

            // Selector equality is delegated to the selector's own Equals.
            return ConversationId.Equals(other.ConversationId) && TopicSelector.Equals(other.TopicSelector);
        }

        /// <inheritdoc></inheritdoc>
        public override string ToString()
        {
            return $"{nameof(TopicNotificationSelection)}({ConversationId}, {TopicSelector})";
        }
    }
}
