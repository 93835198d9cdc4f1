/*
 * Converts session identifiers to and from a stream as two 64-bit integers, the server instance
 * first and then the value. Write and ReadUnchecked must keep this field order matched, because
 * the reader tells the fields apart only by their position.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.SessionImpl
{
    internal class SessionIdSerialiser : AbstractSerialiser<ISessionId>
    {
        protected override ISessionId ReadUnchecked(Stream input)
        {
            // The server instance is read first because Write emits it first; swapping these two
            // reads would silently exchange the fields.
            long serverInstance = EncodedDataCodec.ReadInt64(input);
            long internalValue = EncodedDataCodec.ReadInt64(input);
            return new InternalSessionId(serverInstance, internalValue);
        }

        public override void Write(Stream output, ISessionId value)
        {
            InternalSessionId internalValue = value as InternalSessionId;

            if (internalValue != null)
            {
                EncodedDataCodec.WriteInt64(output, internalValue.ServerInstance);
                EncodedDataCodec.WriteInt64(output, internalValue.Value);
            }
        }
    }
}
