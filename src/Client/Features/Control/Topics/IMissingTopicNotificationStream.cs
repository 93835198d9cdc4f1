namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// A stream that is notified when a session uses a topic path that does not exist, for example
    /// by subscribing to a selector that matches no topic.
    /// </summary>
    /// <remarks>
    /// The stream is registered with
    /// <see cref="ITopicControl.AddMissingTopicHandlerAsync(string, IMissingTopicNotificationStream)"/>.
    /// </remarks>
    /// <seealso cref="MissingTopicNotificationStreamDefault"/>
    public interface IMissingTopicNotificationStream : Callbacks.IStream
    {
        /// <summary>
        /// Called when a session uses a missing topic at or below the registered path.
        /// </summary>
        /// <param name="notification">The notification details.</param>
        void OnMissingTopic(IMissingTopicNotification notification);
    }
}
