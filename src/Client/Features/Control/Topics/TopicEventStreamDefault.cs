namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using Callbacks;

    /// <summary>
    /// Topic tree handler implementation for the topic event stream.
    ///
    /// @deprecated Since 5.9
    /// This interface has been replaced by the more general ITopicEventStream interface. For
    /// further information see AddTopicEventListener
    /// </summary>
    [System.Obsolete("The main use case for this interface is the removal of unused topics, now much better satisfied by the TopicSpecificationProperty.Removal property. This interface will be removed in a future release.")]
    public class TopicEventStreamDefault : DefaultStream, ITopicEventStream
    {
        /// <summary>
        /// <see cref="ITopicEventStream.OnHasSubscribers(string)"/>
        /// </summary>
        public virtual void OnHasSubscribers(string topicPath)
        {
        }

        /// <summary>
        /// <see cref="ITopicEventStream.OnNoSubscribers(string)"/>
        /// </summary>
        public virtual void OnNoSubscribers(string topicPath)
        {
        }
    }
}
