/*
 * Writes and reads a SessionLockRequestCancellation as the lock name followed by the 64-bit
 * request id, which together identify the lock request to cancel.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Session.Locks
{
    /// <summary>
    /// A serializer for <see cref="SessionLockRequestCancellation"/> instances.
    /// </summary>
    /// <seealso cref="SessionLockRequestCancellation" />
    internal sealed class SessionLockRequestCancellationSerializer : AbstractSerializer<SessionLockRequestCancellation>
    {
        public override void Write(Stream output, SessionLockRequestCancellation value)
        {
            EncodedDataCodec.WriteString(output, value.LockName);
            // No scope is encoded, unlike the lock request itself.
            EncodedDataCodec.WriteInt64(output, value.RequestId);
        }

        /// <summary>
        /// Reads the fields in the order Write emits them; the constructor then rejects a null
        /// name.
        /// </summary>
        protected override SessionLockRequestCancellation ReadUnchecked(Stream input)
        {
            var lockName = EncodedDataCodec.ReadString(input);
            var requestId = EncodedDataCodec.ReadInt64(input);

            return new SessionLockRequestCancellation(lockName, requestId);
        }
    }
}
