using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// A listener for topic notifications, registered with
    /// <see cref="ITopicNotifications.AddListenerAsync(ITopicNotificationListener)"/>.
    /// </summary>
    /// <seealso cref="TopicNotificationListenerDefault"/>
    public interface ITopicNotificationListener : Callbacks.IStream
    {
        /// <summary>
        /// Called for a notification about an unselected descendant of a selected topic path.
        /// No topic specification comes with it.
        /// </summary>
        /// <param name="topicPath">The path of the topic.</param>
        /// <param name="notificationType">The type of the notification.</param>
        void OnDescendantNotification(string topicPath, NotificationType notificationType);

        /// <summary>
        /// Called for a notification about a selected topic.
        /// </summary>
        /// <param name="topicPath">The path of the topic.</param>
        /// <param name="topicSpecification">The specification of the topic.</param>
        /// <param name="notificationType">The type of the notification.</param>
        void OnTopicNotification(
            string topicPath, ITopicSpecification topicSpecification, NotificationType notificationType);
    }
}
