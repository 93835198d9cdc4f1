using System;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The feature that allows a session to receive notifications about topics: when topics are
    /// added or removed, and when they enter or leave the listener's selection.
    /// </summary>
    /// <remarks>
    /// A listener receives notifications only for the topics it selects through its
    /// <see cref="INotificationRegistration"/>.
    /// </remarks>
    public interface ITopicNotifications : IFeature
    {
        /// <summary>
        /// Registers a listener to receive topic notifications.
        /// </summary>
        /// <param name="listener">The listener that receives the notifications.</param>
        /// <returns>A task with the registration, which is used to select the topics to be
        /// notified about and to close the listener.</returns>
        /// <exception cref="ArgumentNullException"><c>listener</c> is <c>null</c>.</exception>
        Task<INotificationRegistration> AddListenerAsync(ITopicNotificationListener listener);

        /// <summary>
        /// Registers a listener to receive topic notifications.
        /// </summary>
        /// <param name="listener">The listener that receives the notifications.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the registration, which is used to select the topics to be
        /// notified about and to close the listener.</returns>
        /// <exception cref="ArgumentNullException"><c>listener</c> is <c>null</c>.</exception>
        Task<INotificationRegistration> AddListenerAsync(
            ITopicNotificationListener listener, CancellationToken cancellationToken);
    }
}
