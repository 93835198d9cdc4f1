namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// Default implementation of a callback handler for a missing topic
    /// notification.
    /// </summary>
    public class MissingTopicHandlerDefault : TopicTreeHandlerDefault, IMissingTopicHandler
    {
        /// <seealso cref="IMissingTopicHandler#OnMissingTopic(IMissingTopicNotification)"/>
        public virtual void OnMissingTopic(IMissingTopicNotification notification)
        {
        }
    }
}
