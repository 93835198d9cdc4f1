namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using System;

    /// <summary>
    /// Interface for handling notifications which represent attempts to use a
    /// topic path that does not exist. With this interface, the application
    /// has a way of responding to the error conditions that might result from
    /// subscribing, publishing or using a Topic Selector to a non-existent
    /// topic path.
    ///
    /// <p>There are multiple scenarios in which notifications may be generated.
    /// These scenarios are categorised by the context in which the notification
    /// was generated, and entities that influenced the notification's
    /// generation. Each notification includes specific identifiers
    /// (see the <see cref="INotification"/> interface), so that the application can
    /// identify the entity that generated the notification, and each
    /// includes the missing topic path.</p>
    ///
    /// <p>To receive notifications, use
    /// <see cref="ITopicTree.AddMissingTopicHandler(string, IMissingTopicHandler)" /> to
    /// add a handler at the desired topic.</p>
    ///
    /// <p>Implementations of this interface are not permitted to wait (either
    /// actively or passively) for responses from external systems, such as
    /// handlers for other topic paths.</p>
    ///
    /// <p>This type does not support contextual callbacks as of v4.8.</p>
    /// </summary>
    [Obsolete( "Use IMissingTopicNotificationStream instead.", false )]
    public interface IMissingTopicHandler : ITopicTreeHandler
    {
        /// <summary>
        /// Called when an attempt is made to use a missing topic.
        /// </summary>
        /// <param name="notification">
        /// The notification details.
        /// </param>
        void OnMissingTopic(IMissingTopicNotification notification);
    }
}
