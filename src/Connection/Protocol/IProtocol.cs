using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Messaging;
using EvteNex.DiffusionCore.Connection.Connectors;

namespace EvteNex.ClientInterface.Connection.Protocol
{
    /// <summary>
    ///     The wire protocol used over a network connection.
    /// </summary>
    internal interface IProtocol
    {
        /// <summary>
        ///     Writes a connection request.
        /// </summary>
        void WriteConnectionRequest(INetworkConnection networkConnection, ConnectionAttributes connectionAttributes,
            in ConnectionRequest connectionRequest);

        /// <summary>
        ///     Writes a reconnection request.
        /// </summary>
        void WriteReconnectionRequest(INetworkConnection networkConnection, ConnectionAttributes connectionAttributes,
            in ReconnectionRequest reconnectionRequest);

        /// <summary>
        ///     Reads a connection response.
        /// </summary>
        void ReadConnectionResponse(INetworkConnection networkConnection, out ConnectionResponse connectionResponse);

        /// <summary>
        ///     Writes a message.
        /// </summary>
        void WriteMessage(INetworkConnection networkConnection, IMessage message);

        /// <summary>
        ///     Reads a message and passes it to the connection handler.
        /// </summary>
        void ReadMessage(INetworkConnection networkConnection, IClientConnection connectionHandler, System.Threading.CancellationToken cancellationToken);
    }
}
