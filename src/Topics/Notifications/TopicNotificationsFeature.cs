/*
 * Exposes topic notification listening on a session. Both AddListenerAsync overloads end in the
 * registration object passed at construction, which does the registering and produces the
 * INotificationRegistration. The overload without a token forwards to the one with a token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Topics.Notifications
{
    internal sealed class TopicNotificationsFeature
        : Feature, ITopicNotifications
    {
        /// <summary>
        /// The registration.
        /// </summary>
        private readonly TopicNotificationListenerRegistration registration;

        /// <summary>
        /// Constructor.
        /// </summary>
        ///
        /// <param name="session">
        /// The session which provides this feature.
        /// </param>
        ///
        /// <param name="internalSession">
        /// The internal session.
        /// </param>
        ///
        /// <param name="registration">
        /// The registration.
        /// </param>
        ///
        /// <since>6.0</since>
        public TopicNotificationsFeature(
            ISession session,
            IInternalSession internalSession,
            TopicNotificationListenerRegistration registration)
            : base (session, internalSession)
        {
            this.registration = registration;
        }

        /// <seealso cref="ITopicNotifications.AddListenerAsync(ITopicNotificationListener)"/>
        ///
        /// <since>5.5</since>
        public Task<INotificationRegistration> AddListenerAsync(
            ITopicNotificationListener listener)
        {
            // CancellationToken.None means this call cannot be cancelled.
            return AddListenerAsync(listener, CancellationToken.None);
        }

        /// <seealso cref="ITopicNotifications.AddListenerAsync(ITopicNotificationListener, CancellationToken)"/>
        ///
        /// <since>5.5</since>
        public Task<INotificationRegistration> AddListenerAsync(
            ITopicNotificationListener listener, CancellationToken cancellationToken)
        {
            // The null check is a throw expression inside the arguments of a non-async method. A
            // null listener therefore throws ArgumentNullException straight to the caller instead
            // of returning a faulted task, and the registration is not called.
            return registration.RegisterListenerAsync(
                listener ?? throw new ArgumentNullException(nameof(listener)),
                cancellationToken);
        }
    }
}
