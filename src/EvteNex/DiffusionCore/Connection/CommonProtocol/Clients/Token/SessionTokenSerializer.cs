/*
 * Writes a session token by delegating to ISessionToken.Put, which for SessionToken emits its raw
 * bytes without a length prefix.
 */
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialization;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Clients.Token
{
    /// <summary>
    /// Provides serialization for session tokens.
    /// </summary>
    class SessionTokenSerializer : AbstractByteBufferSerializer<ISessionToken>
    {
        protected override void DoWrite(ByteBuffer destination, ISessionToken value)
        {
            value.Put(destination);
        }
    }
}
