/*
 * Holds a request to acquire a named session lock, made of a lock name, a request id and a scope,
 * with value equality over all three. The serializer writes it as a string, a 64-bit integer and a
 * byte, in that order, and the reader mirrors it. A decoded request always has a non-null name and
 * a scope no higher than UNLOCK_ON_CONNECTION_LOSS.
 */
using System;
using System.IO;

using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Session
{
    internal sealed class SessionLockRequest
    {
        public string LockName { get; }

        public long RequestId { get; }

        public SessionLockScope Scope { get; }

        public SessionLockRequest(
            string lockName,
            long requestId,
            SessionLockScope scope)
        {
            // A null name throws here, which also rejects a null string read by the serializer
            // below.
            LockName = lockName
                ?? throw new ArgumentNullException(nameof(lockName));
            RequestId = requestId;
            Scope = scope;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // Equal only when all three fields match; string == compares content, so two
            // separately built requests for the same lock, id and scope are equal.
            return obj is SessionLockRequest value
                && LockName == value.LockName
                && RequestId == value.RequestId
                && Scope == value.Scope;
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields Equals compares, so equal requests hash alike.
            return HashCode.Combine(
                LockName.GetHashCode(),
                RequestId.GetHashCode(),
                Scope.GetHashCode());
        }

        public override string ToString()
            => $"{nameof(SessionLockRequest)}[{LockName}, {RequestId}, {Scope}]";
    }

    internal sealed class SessionLockRequestSerializer
        : AbstractSerializer<SessionLockRequest>
    {
        public override void Write(
            Stream output,
            SessionLockRequest value)
        {
            EncodedDataCodec.WriteString(output, value.LockName);
            EncodedDataCodec.WriteInt64(output, value.RequestId);
            EncodedDataCodec.WriteByte(output, (byte)value.Scope);
        }

        protected override SessionLockRequest ReadUnchecked(
            Stream input)
        {
            var lockName = EncodedDataCodec.ReadString(input);
            // This second field becomes the RequestId of the rebuilt request.
            var sequence = EncodedDataCodec.ReadInt64(input);
            var scope = EncodedDataCodec.ReadByte(input);

            // Same bound as LockAsync and the acquisition reader, so an out-of-range scope byte
            // never becomes a SessionLockScope.
            if (scope > (byte)SessionLockScope.UNLOCK_ON_CONNECTION_LOSS)
            {
                var message = $"Invalid session-lock scope {scope}.";

                throw new InvalidDataException(message);
            }

            return new SessionLockRequest(
                lockName,
                sequence,
                (SessionLockScope)scope);
        }
    }
}
