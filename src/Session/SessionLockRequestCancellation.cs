/*
 * Identifies a pending lock request to be withdrawn, by lock name and request id, with value
 * equality over both. The serializer writes a string followed by a 64-bit integer, and the reader
 * takes the same two fields back in the same order.
 */
using System;
using System.IO;

using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Session
{
    internal sealed class SessionLockRequestCancellation
    {
        public string LockName { get; }

        public long RequestId { get; }

        public SessionLockRequestCancellation(
            string lockName,
            long requestId)
        {
            // Null names are refused here, both from callers and from strings read by the
            // serializer below.
            LockName = lockName
                ?? throw new ArgumentNullException(nameof(lockName));
            RequestId = requestId;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // Equality needs both the name contents and the request id to match; no scope is
            // carried, so requests differing only in scope share one cancellation.
            return obj is SessionLockRequestCancellation value
                && LockName == value.LockName
                && RequestId == value.RequestId;
        }

        public override int GetHashCode()
        {
            // Hashes exactly the two fields Equals compares.
            return HashCode.Combine(
                LockName.GetHashCode(),
                RequestId.GetHashCode());
        }

        public override string ToString()
            => $"{nameof(SessionLockRequestCancellation)}[{LockName}, {RequestId}]";
    }

    internal sealed class SessionLockRequestCancellationSerializer
        : AbstractSerializer<SessionLockRequestCancellation>
    {
        public override void Write(
            Stream output,
            SessionLockRequestCancellation value)
        {
            EncodedDataCodec.WriteString(output, value.LockName);
            EncodedDataCodec.WriteInt64(output, value.RequestId);
        }

        protected override SessionLockRequestCancellation ReadUnchecked(
            Stream input)
        {
            var lockName = EncodedDataCodec.ReadString(input);
            // The second field read is passed on as the request id, matching the order Write uses.
            var sequence = EncodedDataCodec.ReadInt64(input);

            return new SessionLockRequestCancellation(lockName, sequence);
        }
    }
}
