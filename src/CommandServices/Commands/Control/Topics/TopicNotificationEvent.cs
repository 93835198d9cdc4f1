using System;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// A Topic notification event.
    /// 
    /// <p>Immutable.</p>
    /// </summary>
    /// <userdoc>
    /// - No object identity.
    /// - Two instances are equal if their conversation identifiers, topic specifications, topic paths and notification types are equal.
    /// - Immutable and safe for publication between threads.
    /// </userdoc>
    internal sealed class TopicNotificationEvent : INotificationEvent
    {
        /// <inheritdoc />
        public ConversationId ConversationId { get; }

        /// <summary>
        /// Gets the path of the topic that the notification relates to.
        /// </summary>
        /// <value>The path of the topic that the notification relates to.</value>
        public string TopicPath { get; }

        /// <inheritdoc />
        public ITopicSpecification TopicSpecification { get; }

        /// <summary>
        /// Gets the type of notification received.
        /// </summary>
        public NotificationType NotificationType { get; }

        /// <inheritdoc />
        public bool IsDescendantEvent => false;

        /// <summary>
        /// Create a TopicNotificationEvent.
        /// </summary>
        /// <param name="conversationId">The conversation identifier.</param>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="notificationType">The type of notification.</param>
        /// <param name="topicSpecification">The topic specification.</param>
        /// <exception cref="ArgumentException">if either argument are <see langword="null"/>.</exception>
        public TopicNotificationEvent(ConversationId conversationId, string topicPath, NotificationType notificationType, ITopicSpecification topicSpecification)
        {
            ConversationId = conversationId ?? throw new ArgumentNullException(nameof(conversationId));
            TopicPath = topicPath ?? throw new ArgumentNullException(nameof(topicPath));
            // Unlike descendant events, a notification event requires a topic specification, and
            // Equals relies on it being non-null.
            TopicSpecification = topicSpecification ?? throw new ArgumentNullException(nameof(topicSpecification));
            NotificationType = notificationType;
        }

        /// <inheritdoc></inheritdoc>
        public override int GetHashCode()
        {
            // The hash covers the same four fields that Equals compares, so equal events always
            // hash alike.
            return HashCode.Calculate<object>(HashCode.Calculate(NotificationType), ConversationId, TopicSpecification, TopicPath);
        }

        /// <inheritdoc></inheritdoc>
        public override bool Equals(object obj)
        {
            // Reference equality short-cuts the common case of comparing an instance with itself.
            if (this == obj)
            {
                return true;
            }
            if (!(obj is TopicNotificationEvent other))
            {
                return false;
            }

            // All four fields must match; TopicSpecification equality is delegated to its own
            // Equals.
            return ConversationId.Equals(other.ConversationId)
                && TopicSpecification.Equals(other.TopicSpecification)
                && TopicPath == other.TopicPath
                && NotificationType == other.NotificationType;
        }

        /// <inheritdoc></inheritdoc>
        public override string ToString()
        {
            // The type name is taken at run time so the string names the actual class.
            return GetType().Name + $"({ConversationId}, {NotificationType}, {TopicPath}, {TopicSpecification})";
        }
    }
}
