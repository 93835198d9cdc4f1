/*
 * Encodes a GetSessionLockResult as a presence byte. When details exist, that byte is followed by
 * the details, written through the injected SessionLockDetailsSerializer.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal sealed class GetSessionLockResultSerializer :
        AbstractSerializer<GetSessionLockResult>
    {
        private readonly SessionLockDetailsSerializer sessionLockDetailsSerializer;

        public GetSessionLockResultSerializer(SessionLockDetailsSerializer sessionLockDetailsSerializer)
        {
            this.sessionLockDetailsSerializer = sessionLockDetailsSerializer;
        }

        public override void Write(Stream output, GetSessionLockResult result)
        {
            // Equals is needed here because NONE returns a new object on each access, so a
            // reference check would never match.
            if (result.Equals(GetSessionLockResult.NONE))
            {
                EncodedDataCodec.WriteByte(output, 0);
                return;
            }
            EncodedDataCodec.WriteByte(output, 1);
            // The cast requires the concrete SessionLockDetails type. Any other
            // ISessionLockDetails implementation throws InvalidCastException.
            sessionLockDetailsSerializer.Write(output, (SessionLockDetails)result.LockDetails);
        }

        protected override GetSessionLockResult ReadUnchecked(Stream input)
        {
            // Only 0 means no lock; any other byte is read as details being present.
            if (EncodedDataCodec.ReadByte(input) == 0)
            {
                return GetSessionLockResult.NONE;
            }
            return new GetSessionLockResult(sessionLockDetailsSerializer.Read(input));
        }
    }
}
