using System;
using System.Globalization;
using System.IO;
using System.Threading;

using NLog;

using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Messaging;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.BufferUnpacker;
using EvteNex.DiffusionCore.Connection.Connectors;

using static EvteNex.ClientInterface.Extensions.StreamExtensions;

namespace EvteNex.ClientInterface.Connection.Protocol
{
    /// <summary>
    /// The basis of all implementations of <see cref="IProtocol"/>.
    /// </summary>
    internal abstract class BaseProtocol : IProtocol
    {
        /// <summary>
        /// Protocol byte.
        /// </summary>
        private const byte PROTOCOL_BYTE = (byte)'#';

        /// <summary>
        /// The minimum payload size that can be configured.
        /// </summary>
        private const int MINIMUM_PAYLOAD_SIZE_IN_BYTES = 125;

        /// <summary>
        /// Error message to use when the maximum message size is invalid.
        /// </summary>
        private const string MAXIMUM_MESSAGE_SIZE_ERROR_MESSAGE = "Maximum message size has to be at least {0} bytes.";

        /// <summary>
        /// Error message to use when the connection response is invalid.
        /// </summary>
        private const string INVALID_CONNECTION_RESPONSE_ERROR_MESSAGE = "Invalid connection response.";

        /// <summary>
        /// Error message to use when the client version is rejected.
        /// </summary>
        private const string PROTOCOL_VERSION_MISMATCH_ERROR_MESSAGE = "Client version rejected: Client should be downgraded to use server compatible version or server upgraded to client version in use.";

        /// <summary>
        /// Logger for the class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The buffer used to receive data.
        /// </summary>
        private readonly byte[] buffer;

        /// <summary>
        /// The buffer used to receive and unpack messages.
        /// </summary>
        private readonly ByteBuffer unpackingBuffer;

        /// <summary>
        /// The buffer used to receive and unpack messages.
        /// </summary>
        private readonly WebSocketMessageBufferUnpacker bufferUnpacker;

        /// <summary>
        /// Maximum message size.
        /// </summary>
        protected int MaximumMessageSizeInBytes { get; }

        /// <summary>
        /// Input buffer size.
        /// </summary>
        protected int InputBufferSize { get; }

        /// <summary>
        /// Constructs a base protocol.
        /// </summary>
        /// <param name="maximumMessageSizeInBytes">Maximum permissible size of a message.</param>
        /// <param name="inputBufferSize">Size of the input buffers to use.</param>
        protected BaseProtocol(int maximumMessageSizeInBytes, int inputBufferSize)
        {
            // Sizes below 125 bytes are rejected before any buffer is allocated.
            if (maximumMessageSizeInBytes < MINIMUM_PAYLOAD_SIZE_IN_BYTES)
            {
                throw new ArgumentOutOfRangeException(nameof(maximumMessageSizeInBytes), string.Format(CultureInfo.InvariantCulture, MAXIMUM_MESSAGE_SIZE_ERROR_MESSAGE, MINIMUM_PAYLOAD_SIZE_IN_BYTES));
            }

            MaximumMessageSizeInBytes = maximumMessageSizeInBytes;
            InputBufferSize = inputBufferSize;

            // These buffers belong to the instance and are reused by every ReadMessage call, so
            // only one thread at a time may read through an instance.
            buffer = new byte[inputBufferSize];
            unpackingBuffer = new ByteBuffer(inputBufferSize, true);
            bufferUnpacker = new WebSocketMessageBufferUnpacker();
        }

        /// <inheritdoc/>
        public abstract void WriteConnectionRequest(INetworkConnection networkConnection, ConnectionAttributes connectionAttributes, in ConnectionRequest connectionRequest);

        /// <inheritdoc/>
        public abstract void WriteReconnectionRequest(INetworkConnection networkConnection, ConnectionAttributes connectionAttributes, in ReconnectionRequest reconnectionRequest);

        /// <inheritdoc/>
        public virtual void ReadConnectionResponse(INetworkConnection networkConnection, out ConnectionResponse connectionResponse)
        {
            var inboundStream = GetInboundPayloadStream(networkConnection);
            // The response must open with the '#' protocol byte and then a version equal to
            // PROTOCOL_VERSION. Any other byte ends the handshake with InvalidDataException before
            // the response body is parsed.
            if (inboundStream.ReadExactByte() != PROTOCOL_BYTE)
            {
                throw new InvalidDataException(INVALID_CONNECTION_RESPONSE_ERROR_MESSAGE);
            }

            // A different version gets its own message, so a version mismatch can be told apart
            // from a malformed response.
            if (inboundStream.ReadExactByte() != ProtocolFactory.PROTOCOL_VERSION)
            {
                throw new InvalidDataException(PROTOCOL_VERSION_MISMATCH_ERROR_MESSAGE);
            }

            ConnectionResponse.FromStream(inboundStream, out connectionResponse);
        }

        /// <inheritdoc/>
        public virtual void WriteMessage(INetworkConnection networkConnection, IMessage message)
        {
            // The message is written straight to the outbound stream. The method is virtual so a
            // subclass can add framing around it.
            message.Write(networkConnection.OutboundStream);
        }

        /// <inheritdoc/>
        public void ReadMessage(INetworkConnection networkConnection, IClientConnection connectionHandler, CancellationToken cancellationToken)
        {
            // A read of zero bytes is treated as the peer closing the connection and surfaces as
            // EndOfStreamException.
            var result = networkConnection.Read(buffer);
            if (result.BytesRead == 0)
            {
                throw new EndOfStreamException();
            }

            // Only the bytes actually read are added, and the buffer is flipped before the
            // unpacker reads from it.
            unpackingBuffer.Put(buffer, 0, result.BytesRead);
            unpackingBuffer.Flip();

            // The configured maximum is passed on as the per-message limit for unpacking.
            UnpackBuffer(connectionHandler, unpackingBuffer, MaximumMessageSizeInBytes, cancellationToken);
        }

        /// <summary>
        /// Unpack a buffer to the network buffer to receive a message.
        /// </summary>
        /// <param name="connectionHandler">The <see cref="IClientConnection"/> to notify of unpacking.</param>
        /// <param name="buffer">The buffer to unpack.</param>
        /// <param name="maxMessageSize">The max message size.</param>
        /// <param name="cancellationToken">The token to cancel the operation.</param>
        public void UnpackBuffer(IClientConnection connectionHandler, ByteBuffer buffer, int maxMessageSize, CancellationToken cancellationToken)
        {
            try
            {
                bufferUnpacker.Unpack(buffer, connectionHandler, maxMessageSize, cancellationToken);
            }
            catch (Exception e)
            {
                // Logged here and rethrown with a bare throw, so the original stack trace reaches
                // the caller.
                LOG.Error(e, "Problem unpacking message: {0}", e.Message);
                throw;
            }
        }

        /// <summary>
        /// Gets the stream to read inbound payloads from.
        /// </summary>
        /// <remarks>
        /// Depending on the mode; higher layer protocols can provide their own stream over data on the network
        /// connection <paramref name="networkConnection"/>.
        /// </remarks>
        /// <param name="networkConnection">Network connection to read payloads from.</param>
        /// <returns>A stream over the incoming payloads.</returns>
        protected abstract Stream GetInboundPayloadStream(INetworkConnection networkConnection);
    }
}
