using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The registration of a topic notification listener. It selects the topics the listener is
    /// notified about, and closes the listener.
    /// </summary>
    public interface INotificationRegistration
    {
        /// <summary>
        /// Closes the registration. The listener is closed and receives no further notifications.
        /// </summary>
        /// <returns>A task that completes when the server has closed the registration.</returns>
        Task<object> CloseAsync();

        /// <summary>
        /// Adds the topics matched by a selector to the topics the listener is notified about.
        /// </summary>
        /// <param name="selector">The topic selector expression.</param>
        /// <returns>A task that completes when the server has applied the selection.</returns>
        /// <exception cref="ArgumentNullException"><c>selector</c> is <c>null</c>.</exception>
        Task<object> SelectAsync(string selector);

        /// <summary>
        /// Adds the topics matched by a selector to the topics the listener is notified about.
        /// </summary>
        /// <param name="selector">The topic selector expression.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the server has applied the selection.</returns>
        /// <exception cref="ArgumentNullException"><c>selector</c> is <c>null</c>.</exception>
        Task<object> SelectAsync(string selector, CancellationToken cancellationToken);

        /// <summary>
        /// Adds the topics matched by a selector to the topics the listener is notified about.
        /// </summary>
        /// <param name="selector">The topic selector.</param>
        /// <returns>A task that completes when the server has applied the selection.</returns>
        /// <exception cref="ArgumentNullException"><c>selector</c> is <c>null</c>.</exception>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        Task<object> SelectAsync(ITopicSelector selector);

        /// <summary>
        /// Adds the topics matched by a selector to the topics the listener is notified about.
        /// </summary>
        /// <param name="selector">The topic selector.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the server has applied the selection.</returns>
        /// <exception cref="ArgumentNullException"><c>selector</c> is <c>null</c>.</exception>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        Task<object> SelectAsync(ITopicSelector selector, CancellationToken cancellationToken);

        /// <summary>
        /// Removes the topics matched by a selector from the topics the listener is notified about.
        /// </summary>
        /// <param name="selector">The topic selector expression.</param>
        /// <returns>A task that completes when the server has applied the deselection.</returns>
        /// <exception cref="ArgumentNullException"><c>selector</c> is <c>null</c>.</exception>
        Task<object> DeselectAsync(string selector);

        /// <summary>
        /// Removes the topics matched by a selector from the topics the listener is notified about.
        /// </summary>
        /// <param name="selector">The topic selector expression.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the server has applied the deselection.</returns>
        /// <exception cref="ArgumentNullException"><c>selector</c> is <c>null</c>.</exception>
        Task<object> DeselectAsync(string selector, CancellationToken cancellationToken);

        /// <summary>
        /// Removes the topics matched by a selector from the topics the listener is notified about.
        /// </summary>
        /// <param name="selector">The topic selector.</param>
        /// <returns>A task that completes when the server has applied the deselection.</returns>
        /// <exception cref="ArgumentNullException"><c>selector</c> is <c>null</c>.</exception>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        Task<object> DeselectAsync(ITopicSelector selector);

        /// <summary>
        /// Removes the topics matched by a selector from the topics the listener is notified about.
        /// </summary>
        /// <param name="selector">The topic selector.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the server has applied the deselection.</returns>
        /// <exception cref="ArgumentNullException"><c>selector</c> is <c>null</c>.</exception>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        Task<object> DeselectAsync(ITopicSelector selector, CancellationToken cancellationToken);
    }
}
