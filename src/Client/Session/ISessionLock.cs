using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// The scope of the session lock.
    /// </summary>
    public enum SessionLockScope : byte
    {
        /// <summary>
        /// Unlock on session loss.
        /// </summary>
        UNLOCK_ON_SESSION_LOSS,
        /// <summary>
        /// Unlock on connection loss.
        /// </summary>
        UNLOCK_ON_CONNECTION_LOSS,
        /// <summary>
        /// The scope the lock overloads without a scope use: unlock on session loss.
        /// </summary>
        UNORDERED_SESSION_LOCK_SCOPE = UNLOCK_ON_SESSION_LOSS
    }

    /// <summary>
    /// The session lock.
    /// </summary>
    public interface ISessionLock
    {
        /// <summary>
        /// The name of the lock.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The sequence number of the lock.
        /// </summary>
        long Sequence { get; }

        /// <summary>
        /// Gets a value indicating whether the lock is owned by this session.
        /// </summary>
        bool IsOwned { get; }

        /// <summary>
        /// The scope of the session lock.
        /// </summary>
        SessionLockScope Scope { get; }

        /// <summary>
        /// Unlock the session.
        /// </summary>
        /// <returns>Whether the session was unlocked.</returns>
        Task<bool> UnlockAsync();

        /// <summary>
        /// Unlock the session.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Whether the session was unlocked.</returns>
        Task<bool> UnlockAsync(CancellationToken cancellationToken);
    }
}
