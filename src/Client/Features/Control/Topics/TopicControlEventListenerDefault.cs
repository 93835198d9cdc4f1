namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using Callbacks;
    using System;

    /// <summary>
    /// There are no default event listener callbacks. Clients will have to implement an event listener
    /// and register it. When extending this default event listener, the developer is free to override
    /// the event handlers they wish to respond to, with the knowledge that the event/notification
    /// handlers they do not override will fall back on the default no-op behaviour and do nothing.
    ///
    /// @deprecated Since 5.8.
    /// This interface has been replaced by the more general ITopicEventStream interface. For further information see
    /// AddTopicEventListener. This class will be removed in a future version.
    /// </summary>
    [Obsolete("Since 6.1. For further information see AddTopicEventListener. This class will be removed in a future version.")]
    public abstract class TopicControlEventListenerDefault : TopicTreeHandlerDefault, ITopicControlTopicEventListener
    {
        /// <summary>
        /// <see cref="ITopicTreeHandler.OnRegistered(string, IRegistration)"/>
        /// </summary>
        public virtual void OnRegistered(string topicPath, IRegistration registration)
        {
        }

        /// <summary>
        /// <see cref="ITopicTreeHandler.OnError(string, ErrorReason)"/>
        /// </summary>
        public virtual void OnError(string topicPath, ErrorReason errorReason)
        {
        }

        /// <summary>
        /// <see cref="ITopicControlTopicEventListener.OnHasSubscribers(string)"/>
        /// </summary>
        public virtual void OnHasSubscribers(string topicPath)
        {
        }

        /// <summary>
        /// <see cref="ITopicControlTopicEventListener.OnNoSubscribers(string)"/>
        /// </summary>
        public virtual void OnNoSubscribers(string topicPath)
        {
        }
    }
}
