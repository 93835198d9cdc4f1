using System;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Session.Locks
{
    /// <summary>
    /// Data assoiciated with the acquisition of a session lock.
    /// </summary>
    /// <seealso cref="SessionLockRequest" />
    internal sealed class SessionLockAcquisition
    {
        /// <summary>
        /// Gets the name of the session lock that has been acquired.
        /// </summary>       
        /// <seealso cref="SessionLockRequest.LockName" />
        public string LockName { get; }

        /// <summary>
        /// Gets the sequence number of the session lock that has been acquired.
        /// </summary>
        public long Sequence { get; }

        /// <summary>
        /// Gets the scope of the session lock that has been acquired.
        /// </summary>
        /// <seealso cref="SessionLockRequest.Scope" />
        public SessionLockScope Scope { get; }

        /// <summary>
        /// The lock name must not be null, because equality and the hash code both use it. The
        /// sequence and the scope are stored without any check.
        /// </summary>
        public SessionLockAcquisition(string lockName, long sequence, SessionLockScope scope)
        {
            LockName = lockName ?? throw new ArgumentNullException(nameof(lockName));
            Sequence = sequence;
            Scope = scope;
        }

        /// <summary>
        /// Two acquisitions are equal when their name, sequence and scope all match. This is the
        /// equality a SessionLock relies on.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            var a = obj as SessionLockAcquisition;
            return a != null
                && LockName == a.LockName
                && Sequence == a.Sequence
                && Scope == a.Scope;
        }

        public override int GetHashCode()
        {
            // This combines the same three fields that Equals compares, so equal acquisitions
            // always produce the same hash.
            return HashCode.Combine(LockName.GetHashCode(), Sequence.GetHashCode(), Scope.GetHashCode());
        }

        public override string ToString()
        {
            return $"{nameof(SessionLockAcquisition)}[{LockName}, {Sequence}, {Scope}]";
        }
    }
}
