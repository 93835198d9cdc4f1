/*
 * Reads a session token as exactly TOKEN_LENGTH (24) raw bytes with no length prefix, which
 * matches what SessionToken.Put writes for a 24-byte token.
 */
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialization;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Clients.Token
{
    /// <summary>
    /// Provides deserialization for session tokens.
    /// </summary>
    class SessionTokenDeserializer : AbstractByteBufferDeserializer<ISessionToken>
    {
        protected override IDeserialized<ISessionToken> DoRead(ByteBuffer source)
        {
            var data = new byte[SessionToken.TOKEN_LENGTH];
            source.Get(data, 0, data.Length);
            return Success(new SessionToken(data));
        }
    }
}
