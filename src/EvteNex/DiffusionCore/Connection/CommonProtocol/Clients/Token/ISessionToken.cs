using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Clients.Token
{
    /// <summary>
    /// A session token that can be written to a buffer.
    /// </summary>
    internal interface ISessionToken
    {
        /// <summary>
        /// Write this session token to the destination buffer.
        /// </summary>
        void Put(ByteBuffer destination);
    }
}
