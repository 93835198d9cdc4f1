using System;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// An update stream that keeps the updates that have not been acknowledged, so that after a
    /// recoverable failure the stream can be re-established and the updates applied again.
    /// </summary>
    /// <remarks>
    /// It is built by <see cref="IUpdateStreamBuilder.Build{TValue}(string, Session.RetryStrategy)"/>.
    /// </remarks>
    /// <typeparam name="TValue">The type of the topic values.</typeparam>
    public interface IRecoverableUpdateStream<TValue> : IUpdateStream<TValue>
    {
        /// <summary>
        /// Gets whether the first failure since the last recovery can be recovered from.
        /// </summary>
        bool IsRecoverable { get; }

        /// <summary>
        /// Recovers after a recoverable failure: re-establishes the update stream and applies the
        /// pending updates again.
        /// </summary>
        /// <returns>A task that completes when the pending updates have been applied.</returns>
        /// <exception cref="InvalidOperationException">There is no recoverable failure.</exception>
        Task RecoverAsync();

        /// <summary>
        /// Recovers after a recoverable failure: re-establishes the update stream and applies the
        /// pending updates again.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the pending updates have been applied.</returns>
        /// <exception cref="InvalidOperationException">There is no recoverable failure.</exception>
        Task RecoverAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Returns the number of updates that have not been acknowledged.
        /// </summary>
        /// <returns>The number of pending updates.</returns>
        int QueueSize();
    }
}
