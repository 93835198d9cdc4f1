/*
 * Writes and reads a SessionLockAcquisition as lock name, 64-bit sequence and a single scope byte,
 * in that order.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Session.Locks
{
    /// <summary>
    /// A serializer for <see cref="SessionLockAcquisition"/> instances.
    /// </summary>
    /// <seealso cref="SessionLockAcquisition" />
    internal sealed class SessionLockAcquisitionSerializer : AbstractSerializer<SessionLockAcquisition>
    {
        public override void Write(Stream output, SessionLockAcquisition value)
        {
            EncodedDataCodec.WriteString(output, value.LockName);
            EncodedDataCodec.WriteInt64(output, value.Sequence);
            // The scope travels as its numeric enum value narrowed to one byte.
            EncodedDataCodec.WriteByte(output, (byte)value.Scope);
        }

        protected override SessionLockAcquisition ReadUnchecked(Stream input)
        {
            var lockName = EncodedDataCodec.ReadString(input);
            var sequence = EncodedDataCodec.ReadInt64(input);
            var scope = EncodedDataCodec.ReadByte(input);
            // Scope bytes above the value of UNLOCK_ON_CONNECTION_LOSS are rejected with
            // InvalidDataException instead of being cast to an undefined enum value, so a decoded
            // acquisition always carries a scope no higher than that bound.
            if (scope > (byte)SessionLockScope.UNLOCK_ON_CONNECTION_LOSS)
            {
                throw new InvalidDataException($"Invalid session-lock scope {scope}.");
            }

            return new SessionLockAcquisition(lockName, sequence, (SessionLockScope)scope);
        }
    }
}
