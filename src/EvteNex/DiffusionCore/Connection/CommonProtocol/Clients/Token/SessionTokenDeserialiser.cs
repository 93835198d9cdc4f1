/*
 * Reads a session token as exactly SessionToken.TOKEN_LENGTH raw bytes with no length prefix, so
 * the writer must emit that fixed size; the result always reports success.
 */
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialisation;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Clients.Token
{
    internal class SessionTokenDeserialiser : AbstractByteBufferDeserialiser<ISessionToken>
    {
        protected override IDeserialised<ISessionToken> DoRead(ByteBuffer source)
        {
            byte[] tokenData = new byte[SessionToken.TOKEN_LENGTH];
            source.Get(tokenData, 0, tokenData.Length);

            return Success(new SessionToken(tokenData));
        }
    }
}
