/*
 * Writes a session identifier as its server instance followed by its value, with nothing in
 * between, so a reader must consume the two fields in that same order.
 */
using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialisation;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Comms.Connection.Response
{
    internal class SessionIdByteBufferSerialiser
        : AbstractByteBufferSerialiser<IInternalSessionId>
    {
        protected override void DoWrite(ByteBuffer destination, IInternalSessionId value)
        {
            destination.Put(value.ServerInstance);
            destination.Put(value.Value);
        }
    }
}
