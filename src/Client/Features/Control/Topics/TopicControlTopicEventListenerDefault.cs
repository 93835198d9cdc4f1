namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using Callbacks;

    /// <summary>
    /// Default implementation that can optionally be used when TopicTreeHandler interface is not required.
    ///
    /// @deprecated Since 5.8.
    /// This interface has been replaced by the more general ITopicEventStream interface. For further information see
    /// AddTopicEventListener
    /// </summary>
    [System.Obsolete("The main use case for this interface is the removal of unused topics, now much better satisfied by the TopicSpecificationProperty.Removal property. This interface will be removed in a future release.")]
    public class TopicControlTopicEventListenerDefault: DefaultTopicTreeHandler, ITopicControlTopicEventListener
    {
        /// <summary>
        ///<see cref="ITopicControlTopicEventListener.OnHasSubscribers(string)"/>
        /// </summary>
        public virtual void OnHasSubscribers(string topicPath)
        {
        }

        /// <summary>
        ///<see cref="ITopicControlTopicEventListener.OnNoSubscribers(string)"/>
        /// </summary>
        public virtual void OnNoSubscribers(string topicPath)
        {
        }
    }
}
