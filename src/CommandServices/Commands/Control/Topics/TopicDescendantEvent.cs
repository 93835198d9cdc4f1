using System;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// A Topic descendant event.
    /// 
    /// <p>Immutable.</p>
    /// </summary>
    /// <userdoc>
    /// - No object identity.
    /// - Two instances are equal if their conversation identifiers, topic paths and notification types are equal.
    /// - Immutable and safe for publication between threads.
    /// </userdoc>
    internal sealed class TopicDescendantEvent : INotificationEvent
    {
        /// <inheritdoc />
        public ConversationId ConversationId { get; }

        /// <summary>
        /// Gets the path of the topic that the notification relates to.
        /// </summary>
        /// <value>The path of the topic that the notification relates to.</value>
        public string TopicPath { get; }

        /// <inheritdoc />
        public ITopicSpecification TopicSpecification => null;

        /// <summary>
        /// Gets the type of notification received.
        /// </summary>
        public NotificationType NotificationType { get; }

        /// <inheritdoc />
        public bool IsDescendantEvent => true;

        /// <summary>
        /// Create a TopicDescendantEvent.
        /// </summary>
        /// <param name="conversationId">The conversation identifier.</param>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="notificationType">The type of notification.</param>
        /// <exception cref="ArgumentException">if either argument are <see langword="null"/>.</exception>
        public TopicDescendantEvent(ConversationId conversationId, string topicPath, NotificationType notificationType)
        {
            // Null identifiers and paths are refused here so that Equals and GetHashCode can
            // dereference them without checks.
            ConversationId = conversationId ?? throw new ArgumentNullException(nameof(conversationId));
            TopicPath = topicPath ?? throw new ArgumentNullException(nameof(topicPath));
            NotificationType = notificationType;
        }

        /// <inheritdoc></inheritdoc>
        public override int GetHashCode()
        {
            // The hash covers the same three fields that Equals compares, so equal events always
            // hash alike.
            return HashCode.Calculate<object>(HashCode.Calculate(NotificationType), TopicPath, ConversationId);
        }

        /// <inheritdoc></inheritdoc>
        public override bool Equals(object obj)
        {
            // Reference equality short-cuts the common case of comparing an instance with itself.
            if (this == obj)
            {
                return true;
            }
            if (!(obj is TopicDescendantEvent other))
            {
                return false;
            }

            // The topic specification is not compared because it is always null for descendant
            // events.
            return ConversationId.Equals(other.ConversationId)
                && TopicPath == other.TopicPath
                && NotificationType == other.NotificationType;
        }

        /// <inheritdoc></inheritdoc>
        public override string ToString()
        {
            // The type name is taken at run time so the string names the actual class.
            return GetType().Name + $"({ConversationId}, {NotificationType}, {TopicPath})";
        }
    }
}
