using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Connection.Request;
using EvteNex.ClientInterface.Connection.Response;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.DiffusionCore.Connection;
using EvteNex.DiffusionCore.Connection.CommonProtocol.Comms.WebSocket;
using EvteNex.DiffusionCore.Connection.Sockets;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Core.Connection.Connectors
{
    /// <summary>
    /// This is main class used by ConnectorImpl to manage the
    /// handshake. It is effectively the client side connection manager.
    /// </summary>
    internal sealed class HandshakeChannel
    {
        private readonly ConnectionCapabilities capabilities;
        private readonly IOutboundHandshake outboundHandshake;
        private readonly int reconnectionTimeout;

        /// <summary>
        /// The handshake's response to the last session creation or reconnection request.
        /// </summary>
        public ConnectionResponse LastResponse { get; private set; }

        /// <summary>
        /// LastResponse stays null until the first connection request, so a reconnection must not
        /// be attempted before one.
        /// </summary>
        public HandshakeChannel(ConnectionCapabilities capabilities, ServerDetails serverDetails, int reconnectionTimeout)
        {
            outboundHandshake = new WebSocketOutboundHandshake(serverDetails.Url, serverDetails.MaximumMessageSize);
            this.capabilities = capabilities;
            this.reconnectionTimeout = reconnectionTimeout;
            LastResponse = null;  // Have no reply yet.
        }

        /// <summary>
        /// Performs session creation, which includes handshake.
        /// </summary>
        /// <param name="clientSocket">clientSocket to send request and get response</param>
        /// <param name="username">claimed identity</param>
        /// <param name="credentials">secret value to authenticate identity</param>
        /// <param name="proposedProperties">session properties</param>
        /// <returns>buffer containing the response from the server</returns>
        public ByteBuffer SendConnectionRequest(IClientSocket clientSocket, string username, ICredentials credentials, IReadOnlyDictionary<string, string> proposedProperties)
        {
            // Each handshake gets a fresh 65535-byte buffer; bytes beyond the handshake reply are
            // left in it for the inbound reader to unpack.
            ByteBuffer resultBuffer = new ByteBuffer(65535, true);
            var connectionRequest = new ConnectionRequest(capabilities, username, credentials, proposedProperties,
                reconnectionTimeout);
            var connectionResult = outboundHandshake.Connect(clientSocket, connectionRequest, resultBuffer);
            LastResponse = connectionResult.Response;

            return resultBuffer;
        }

        /// <summary>
        /// Performs connection reconnection, which includes handshake.
        /// </summary>
        /// <param name="clientSocket">clientSocket to send request and get response</param>
        /// <param name="availableClientSequence">corresponds to the session that is "current" on the client</param>
        /// <param name="lastServerSequence">server signals this on failover request.</param>
        /// <returns>buffer containing the reply from the server</returns>
        public ByteBuffer SendReconnectionRequest(IClientSocket clientSocket, int availableClientSequence, int lastServerSequence)
        {
            ByteBuffer resultBuffer = new ByteBuffer(65535, true);
            // Reconnection reuses the session token from the previous response, tying it to the
            // existing session.
            var reconnectionRequest = new ReconnectionRequest(capabilities, LastResponse.SessionToken, availableClientSequence, lastServerSequence);
            var connectionResult = outboundHandshake.Reconnect(clientSocket, reconnectionRequest, resultBuffer);
            // Replaced on every reconnect so the next reconnect uses the latest token.
            LastResponse = connectionResult.Response;
            return resultBuffer;
        }
    }
}
