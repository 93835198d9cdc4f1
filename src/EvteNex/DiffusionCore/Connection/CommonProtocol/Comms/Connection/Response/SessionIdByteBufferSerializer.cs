using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialization;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Comms.Connection.Response
{
    /// <summary>
    /// Provides serialization for session ID.
    /// </summary>
    class SessionIdByteBufferSerializer : AbstractByteBufferSerializer<IInternalSessionId>
    {
        /// <summary>
        /// Performs session ID serialization.
        /// </summary>
        /// <param name="destination">The byte buffer to be written to</param>
        /// <param name="value">The value to be serialized</param>
        protected override void DoWrite(ByteBuffer destination, IInternalSessionId value)
        {
            // The server instance is written before the value. A reader must take the two fields
            // in the same order.
            destination.Put(value.ServerInstance);
            destination.Put(value.Value);
        }
    }
}
