using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Session.Locks
{
    /// <summary>
    /// Data associated with a request to cancel a session lock request.
    /// </summary>
    /// <seealso cref="SessionLockRequest" />
    internal sealed class SessionLockRequestCancellation
    {
        /// <summary>
        /// Gets the name of the session lock for the lock request to
        /// be cancelled.
        /// </summary>
        /// <seealso cref="SessionLockRequest.LockName" />
        public string LockName { get; }

        /// <summary>
        /// Gets the unique identifier of the session lock request to
        /// be cancelled.
        /// </summary>
        /// <seealso cref="SessionLockRequest.RequestId" />
        public long RequestId { get; }

        /// <summary>
        /// The name and the request id together identify which pending LockAsync call should be
        /// cancelled. The name must not be null.
        /// </summary>
        public SessionLockRequestCancellation(string lockName, long requestId)
        {
            LockName = lockName ?? throw new ArgumentNullException(nameof(lockName));
            RequestId = requestId;
        }

        /// <summary>
        /// Equality and the hash code both cover only the name and the request id.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            var a = obj as SessionLockRequestCancellation;
            return a != null
                && LockName == a.LockName
                && RequestId == a.RequestId;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(LockName.GetHashCode(), RequestId.GetHashCode());
        }

        public override string ToString()
        {
            return $"{nameof(SessionLockRequestCancellation)}[{LockName}, {RequestId}]";
        }
    }
}
