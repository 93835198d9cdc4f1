using EvteNex.ClientInterface.Connection.Request;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Messaging.Session.Connection;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Exceptions;
using EvteNex.DiffusionCore.Connection.Sockets;
using EvteNex.DiffusionCore.Logging;
using EvteNex.ClientInterface;
using EvteNex.ClientInterface.Serializers;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    /// Interface defining the set and order of messages required during an outbound or initiator connection.
    /// </summary>
    internal interface IOutboundHandshake
    {
        /// <summary>
        /// Perform an outbound connection handshake process
        /// </summary>
        /// <param name="channel">the communications channel</param>
        /// <param name="request">the conncection request</param>
        /// <returns>information about the connection.</returns>
        ConnectionResult Connect(IClientSocket channel, in ConnectionRequest request, ByteBuffer initialBuffer);

        /// <summary>
        /// Perform an outbound reconnection handshake process
        /// </summary>
        /// <param name="channel">the communications channel</param>
        /// <param name="request">the reconncection request</param>
        /// <returns>information about the connection.</returns>
        ConnectionResult Reconnect(IClientSocket channel, in ReconnectionRequest request, ByteBuffer initialBuffer);
    }
}
