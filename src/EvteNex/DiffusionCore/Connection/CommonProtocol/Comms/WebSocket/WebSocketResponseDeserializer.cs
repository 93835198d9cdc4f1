/*
 * Frame deserializer fixed to connection responses. The one-argument constructor caps frame
 * payloads at 4096 bytes; the other takes the cap from the caller, as the handshake does.
 */
using EvteNex.ClientInterface.Connection.Response;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialization;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Comms.WebSocket
{
    /// <summary>
    /// Provides deserialization for responses over WebSocket.
    /// </summary>
    class WebSocketResponseDeserializer : WebSocketFrameDeserializer<ConnectionResponse>
    {
        public WebSocketResponseDeserializer(IByteBufferDeserializer<ConnectionResponse> @delegate) 
            : base(@delegate, 4096)
        {
        }

        public WebSocketResponseDeserializer(IByteBufferDeserializer<ConnectionResponse> @delegate, int maximumMessageSize) : base(@delegate, maximumMessageSize)
        {
        }
    }
}
