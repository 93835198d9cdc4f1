/*
 * Specialises the frame deserialiser for connection responses, with the largest accepted frame
 * payload defaulting to 4096 bytes unless a maximum is given; larger frames fail in the base class
 * with a DeserialisationException.
 */
using EvteNex.ClientInterface.Connection.Response;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialisation;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Comms.WebSocket
{
    internal class WebSocketResponseDeserialiser
        : WebSocketFrameDeserialiser<ConnectionResponse>
    {
        public WebSocketResponseDeserialiser(IByteBufferDeserialiser<ConnectionResponse> @delegate)
            : base(@delegate, 4096)
        {
        }

        public WebSocketResponseDeserialiser(IByteBufferDeserialiser<ConnectionResponse> @delegate, int maximumMessageSize)
            : base(@delegate, maximumMessageSize)
        {
        }
    }
}
