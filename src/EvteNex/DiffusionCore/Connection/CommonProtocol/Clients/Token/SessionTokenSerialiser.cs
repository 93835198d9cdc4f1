/*
 * Writes a session token by letting the token put its own bytes into the destination buffer; no
 * length or header is added.
 */
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialisation;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Clients.Token
{
    internal class SessionTokenSerialiser : AbstractByteBufferSerialiser<ISessionToken>
    {
        protected override void DoWrite(ByteBuffer destination, ISessionToken value)
        {
            value.Put(destination);
        }
    }
}
