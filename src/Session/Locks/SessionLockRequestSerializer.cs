/*
 * Writes and reads a SessionLockRequest as lock name, 64-bit request id and one scope byte, the
 * same layout the acquisition serializer uses with the id in place of the sequence.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Session.Locks
{
    /// <summary>
    /// A serializer for <see cref="SessionLockRequest"/> instances.
    /// </summary>
    /// <seealso cref="SessionLockRequest" />
    internal sealed class SessionLockRequestSerializer : AbstractSerializer<SessionLockRequest>
    {
        public override void Write(Stream output, SessionLockRequest value)
        {
            EncodedDataCodec.WriteString(output, value.LockName);
            EncodedDataCodec.WriteInt64(output, value.RequestId);
            EncodedDataCodec.WriteByte(output, (byte)value.Scope);
        }

        protected override SessionLockRequest ReadUnchecked(Stream input)
        {
            var lockName = EncodedDataCodec.ReadString(input);
            var requestId = EncodedDataCodec.ReadInt64(input);
            var scope = EncodedDataCodec.ReadByte(input);
            // Any scope byte above the value of UNLOCK_ON_CONNECTION_LOSS fails with
            // InvalidDataException rather than producing an undefined enum value; LockAsync
            // applies the same bound before sending.
            if (scope > (byte)SessionLockScope.UNLOCK_ON_CONNECTION_LOSS)
            {
                throw new InvalidDataException($"Invalid session-lock scope {scope}.");
            }

            return new SessionLockRequest(lockName, requestId, (SessionLockScope)scope);
        }
    }
}
