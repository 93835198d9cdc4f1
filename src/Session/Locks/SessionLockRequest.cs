using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Session.Locks
{
    /// <summary>
    /// Data associated with a session lock request.
    /// </summary>
    /// <seealso cref="SessionLockRequestCancellation" />
    /// <seealso cref="SessionLockAcquisition" />
    internal sealed class SessionLockRequest
    {
        /// <summary>
        /// Gets the name of the lock being requested.
        /// </summary>
        public string LockName { get; }

        /// <summary>
        /// Gets the unique identifier fo the lock request.
        /// </summary>
        public long RequestId { get; }

        /// <summary>
        /// Gets the scope of the lock being requested.
        /// </summary>
        public SessionLockScope Scope { get; }

        /// <summary>
        /// The lock name must not be null. The request id is the per-instance counter value
        /// assigned in SessionLocks.LockAsync.
        /// </summary>
        public SessionLockRequest(string lockName, long requestId, SessionLockScope scope)
        {
            LockName = lockName ?? throw new ArgumentNullException(nameof(lockName));
            RequestId = requestId;
            Scope = scope;
        }

        /// <summary>
        /// A request equals another only when its name, request id and scope all match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            var a = obj as SessionLockRequest;
            return a != null
                && LockName == a.LockName
                && RequestId == a.RequestId
                && Scope == a.Scope;
        }

        public override int GetHashCode()
        {
            // This hashes the same three fields that Equals compares.
            return HashCode.Combine(LockName.GetHashCode(), RequestId.GetHashCode(), Scope.GetHashCode());
        }

        public override string ToString()
        {
            return $"{nameof(SessionLockRequest)}[{LockName}, {RequestId}, {Scope}]";
        }
    }
}
