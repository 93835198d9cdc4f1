/*
 * Writes a session-lock acquisition as a string lock name, a 64-bit sequence and a one-byte scope.
 * Reads the same three fields back in that order and rejects scope bytes that map to no accepted
 * scope.
 */
using System.IO;

using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Session
{
    internal sealed class SessionLockAcquisitionSerializer
        : AbstractSerializer<SessionLockAcquisition>
    {
        public override void Write(
            Stream output,
            SessionLockAcquisition value)
        {
            EncodedDataCodec.WriteString(output, value.LockName);
            EncodedDataCodec.WriteInt64(output, value.Sequence);
            // The scope travels as a single byte, which the reader accepts only up to
            // UNLOCK_ON_CONNECTION_LOSS.
            EncodedDataCodec.WriteByte(output, (byte)value.Scope);
        }

        protected override SessionLockAcquisition ReadUnchecked(
            Stream input)
        {
            var lockName = EncodedDataCodec.ReadString(input);
            var sequence = EncodedDataCodec.ReadInt64(input);
            var scope = EncodedDataCodec.ReadByte(input);

            // Any byte above UNLOCK_ON_CONNECTION_LOSS fails with InvalidDataException instead of
            // producing an undefined SessionLockScope value.
            if (scope > (byte)SessionLockScope.UNLOCK_ON_CONNECTION_LOSS)
            {
                var message = $"Invalid session-lock scope {scope}.";

                throw new InvalidDataException(message);
            }

            return new SessionLockAcquisition(
                lockName,
                sequence,
                (SessionLockScope)scope);
        }
    }
}
