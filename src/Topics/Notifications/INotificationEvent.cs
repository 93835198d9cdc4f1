using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.Topics.Notifications
{
    /// <summary>
    /// A topic notification event received from the server, either about a selected topic or
    /// about an unselected descendant of one.
    /// </summary>
    ///
    /// <since>5.2</since>
    internal interface INotificationEvent
    {
        /// <summary>
        /// Gets the conversation ID of the listener registration that the event is for.
        /// </summary>
        ConversationId ConversationId { get; }

        /// <summary>
        /// Gets the topic path.
        /// </summary>
        string TopicPath { get; }

        /// <summary>
        /// Gets the topic specification, or <c>null</c> for a descendant event.
        /// </summary>
        ITopicSpecification TopicSpecification { get; }

        /// <summary>
        /// Gets the notification type.
        /// </summary>
        NotificationType NotificationType { get; }

        /// <summary>
        /// Gets whether the event is about an unselected descendant of a selected topic path.
        /// </summary>
        bool IsDescendantEvent { get; }
    }
}
