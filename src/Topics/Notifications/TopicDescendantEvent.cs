using System;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Conversation;

// ReSharper disable CheckNamespace
namespace EvteNex.ClientInterface.Topics.Notifications
{
    /// <summary>
    /// Represents an event for a descendant topic.
    /// </summary>
    ///
    /// <since>5.2</since>
    internal sealed class TopicDescendantEvent : INotificationEvent
    {
        /// <seealso cref="INotificationEvent.ConversationId"/>
        ///
        /// <since>5.2</since>
        public ConversationId ConversationId { get; }

        /// <seealso cref="INotificationEvent.TopicPath"/>
        ///
        /// <since>5.2</since>
        public string TopicPath { get; }

        /// <seealso cref="INotificationEvent.TopicSpecification"/>
        ///
        /// <since>5.2</since>
        public ITopicSpecification TopicSpecification { get { return null; } }

        /// <seealso cref="INotificationEvent.NotificationType"/>
        ///
        /// <since>5.2</since>
        public NotificationType NotificationType { get; }

        /// <seealso cref="INotificationEvent.IsDescendantEvent"/>
        ///
        /// <since>5.2</since>
        public bool IsDescendantEvent { get { return true; } }

        /// <summary>
        /// Creates a new instance of <see cref="TopicDescendantEvent"/>.
        /// </summary>
        ///
        /// <param name="conversationId">
        /// The conversation ID.
        /// </param>
        ///
        /// <param name="topicPath">
        /// The topic path.
        /// </param>
        ///
        /// <param name="notificationType">
        /// The notification type.
        /// </param>
        ///
        /// <since>5.2</since>
        public TopicDescendantEvent(
            ConversationId conversationId,
            string topicPath,
            NotificationType notificationType)
        {
            // All reference fields are required, as Equals, GetHashCode and ToString dereference
            // them.
            ConversationId = conversationId
                ?? throw new ArgumentNullException(nameof(conversationId));
            TopicPath = topicPath
                ?? throw new ArgumentNullException(nameof(topicPath));
            NotificationType = notificationType;
        }

        /// <summary>
        /// Returns the hash code.
        /// </summary>
        ///
        /// <returns>
        /// The hash code.
        /// </returns>
        ///
        /// <since>5.2</since>
        public override int GetHashCode()
        {
            // The hash uses the same three fields as Equals, so equal events hash equally.
            return HashCode.Combine(
                NotificationType.GetHashCode(),
                TopicPath.GetHashCode(),
                ConversationId.GetHashCode()
            );
        }

        /// <summary>
        /// Indicates whether some other object is equal to this one.
        /// </summary>
        ///
        /// <param name="obj">
        /// The object to be compared.
        /// </param>
        ///
        /// <returns>
        /// <code>true</code> if the other object is equal, <code>false</code> otherwise.
        /// </returns>
        ///
        /// <since>5.2</since>
        public override bool Equals(object obj)
        {
            // This uses the == operator on object, which is a reference comparison here.
            if (this == obj)
            {
                return true;
            }

            // Comparing TopicPath uses ordinal string equality.
            return obj is TopicDescendantEvent topicDescendantEvent
                && ConversationId.Equals(topicDescendantEvent.ConversationId)
                && TopicPath.Equals(topicDescendantEvent.TopicPath)
                && NotificationType == topicDescendantEvent.NotificationType;
        }

        /// <seealso cref="object.ToString()"/>
        ///
        /// <since>5.2</since>
        public override string ToString()
        {
            return "TopicDescendantEvent"
                + $@"({ConversationId}, {NotificationType}, {TopicPath})";
        }
    }
}
