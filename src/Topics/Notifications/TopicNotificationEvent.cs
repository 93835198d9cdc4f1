using System;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Conversation;

// ReSharper disable CheckNamespace
namespace EvteNex.ClientInterface.Topics.Notifications
{
    /// <summary>
    /// Represents an event for the topic identified by the current
    /// notification request.
    /// </summary>
    ///
    /// <since>5.2</since>
    internal sealed class TopicNotificationEvent : INotificationEvent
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
        public ITopicSpecification TopicSpecification { get; }

        /// <seealso cref="INotificationEvent.NotificationType"/>
        ///
        /// <since>5.2</since>
        public NotificationType NotificationType { get; }

        /// <seealso cref="INotificationEvent.IsDescendantEvent"/>
        ///
        /// <since>5.2</since>
        public bool IsDescendantEvent { get { return false; } }

        /// <summary>
        /// Creates a new instance of <see cref="TopicNotificationEvent"/>.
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
        /// <param name="topicSpecification">
        /// The topic specification.
        /// </param>
        ///
        /// <since>5.2</since>
        public TopicNotificationEvent(
            ConversationId conversationId,
            string topicPath,
            NotificationType notificationType,
            ITopicSpecification topicSpecification)
        {
            ConversationId = conversationId
                ?? throw new ArgumentNullException(nameof(conversationId));
            TopicPath = topicPath
                ?? throw new ArgumentNullException(nameof(topicPath));
            // Unlike descendant events, these events must carry a specification, and a null one is
            // rejected here.
            TopicSpecification = topicSpecification
                ?? throw new ArgumentNullException(nameof(topicSpecification));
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
            // The hash uses the same four fields as Equals, so equal events hash equally.
            return HashCode.Combine(
                NotificationType.GetHashCode(),
                ConversationId.GetHashCode(),
                TopicSpecification.GetHashCode(),
                TopicPath.GetHashCode()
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
            if (this == obj)
            {
                return true;
            }
            
            return obj is TopicNotificationEvent topicNotificationEvent
                && ConversationId.Equals(topicNotificationEvent.ConversationId)
                && TopicSpecification.Equals(topicNotificationEvent.TopicSpecification)
                && TopicPath.Equals(topicNotificationEvent.TopicPath)
                && NotificationType == topicNotificationEvent.NotificationType;
        }

        /// <seealso cref="object.ToString()"/>
        ///
        /// <since>5.2</since>
        public override string ToString()
        {
            return "TopicNotificationEvent"
                + $@"({ConversationId}, {NotificationType}, {TopicPath}, {TopicSpecification})";
        }
    }
}
