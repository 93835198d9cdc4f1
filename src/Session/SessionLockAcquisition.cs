/*
 * Holds an immutable record of one lock acquisition, made up of the lock name, a sequence number
 * and a scope. Equality and hashing use all three values, so two notifications for the same
 * acquisition compare equal and hash alike.
 */
using System;

namespace EvteNex.ClientInterface.Session
{
    /// <summary>
    /// Server-side notification that a lock has been acquired.
    /// </summary>
    internal sealed class SessionLockAcquisition
    {
        /// <summary>
        /// The name of the acquired lock.
        /// </summary>
        public string LockName { get; }

        /// <summary>
        /// The acquisition sequence number.
        /// </summary>
        public long Sequence { get; }

        /// <summary>
        /// Lock scope.
        /// </summary>
        public Client.Session.SessionLockScope Scope { get; }

        public SessionLockAcquisition(
            string lockName,
            long sequence,
            Client.Session.SessionLockScope scope)
        {
            // A null name is rejected here, which lets Equals and GetHashCode use LockName without
            // null checks.
            LockName = lockName ?? throw new ArgumentNullException(nameof(lockName));
            Sequence = sequence;
            Scope = scope;
        }

        public override bool Equals(object obj)
        {
            // The class does not overload ==, so this is an identity test that serves as a quick
            // path before the field comparison.
            if (this == obj)
            {
                return true;
            }

            return obj is SessionLockAcquisition o
                && LockName == o.LockName
                && Sequence == o.Sequence
                && Scope == o.Scope;
        }

        public override int GetHashCode()
        {
            // Combines the same three fields that Equals compares, so equal instances always
            // produce equal hashes.
            return HashCode.Combine(
                     LockName.GetHashCode(),
                     Sequence.GetHashCode(),
                     Scope.GetHashCode());
        }

        public override string ToString()
        {
            return $"{nameof(SessionLockAcquisition)}[{LockName}, {Sequence}, {Scope}]";
        }
    }
}
