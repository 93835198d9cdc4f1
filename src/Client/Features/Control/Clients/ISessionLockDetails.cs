using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// Encapsulates information about a session lock.
    /// </summary>
    public interface ISessionLockDetails
    {
        /// <summary>
        /// Gets the name of the server where the session lequest was made.
        /// </summary>
        /// <returns>the server name.</returns>
        string ServerName { get; }

        /// <summary>
        /// Gets the <see cref="ISessionId"/> of the session that holds the lock.
        ///
        /// <para> This value will be <code>null</code> if the lock has no active holder.</para>
        /// </summary>
        /// <returns>the session ID.</returns>
        ISessionId SessionId { get; }

        /// <summary>
        /// Gets the current global sequence number for the lock.
        /// </summary>
        /// <returns>the sequence number.</returns>
        long Sequence { get; }
    }
}
