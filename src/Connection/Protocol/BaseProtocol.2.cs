using System;
using System.Globalization;
using System.IO;
using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Messaging;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.BufferUnpacker;
using EvteNex.DiffusionCore.Connection.Connectors;
using NLog;

namespace EvteNex.ClientInterface.Connection.Protocol
{
  /// <summary>
  /// The base implementation of the DPT protocol.
  /// </summary>
  internal abstract class BaseProtocol : IProtocol
  {
    /// <summary>
    /// Logger for this class
    /// </summary>
    private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// The protocol byte for DPT messages.
    /// </summary>
    private const byte PROTOCOL_BYTE = 35;

    /// <summary>
    /// The minimum required payload size in bytes
    /// </summary>
    private const int MINIMUM_PAYLOAD_SIZE_IN_BYTES = 125;

    /// <summary>
    /// Error message if the maximum message size is too small
    /// </summary>
    private const string MAXIMUM_MESSAGE_SIZE_ERROR_MESSAGE =
        "Maximum message size has to be at least {0} bytes.";

    /// <summary>
    /// Error message if the connection response is invalid
    /// </summary>
    private const string INVALID_CONNECTION_RESPONSE_ERROR_MESSAGE =
        "Invalid connection response.";

    /// <summary>
    /// Error message if the protocol versions are mismatched
    /// </summary>
    private const string PROTOCOL_VERSION_MISMATCH_ERROR_MESSAGE =
        "Client version rejected: " +
        "Client should be downgraded to use server compatible version " +
        "or server upgraded to client version in use.";

    /// <value>
    /// The maximum size of messages of this protocol.
    /// </value>
    protected int MaximumMessageSizeInBytes { get; }

    /// <value>
    /// The preferred input buffer size for transport of messages of this protocol.
    /// </value>
    protected int InputBufferSize { get; }

    /// <summary>
    /// A byte array buffer, to store data coming into the network connection.
    /// </summary>
    private readonly byte[] buffer;

    /// <summary>
    /// A byte buffer, to store a message while unpacking it.
    /// </summary>
    private readonly ByteBuffer unpackingBuffer;

    /// <summary>
    /// A component that is able to unpack buffers and raise notifications for
    /// new incoming messages.
    /// </summary>
    private readonly WebSocketMessageBufferUnpacker bufferUnpacker;

    /// <summary>
    /// Creates a new instance of <see cref="BaseProtocol"/>.
    /// </summary>
    /// <param name="maximumMessageSizeInBytes">
    /// The maximum size of a message.
    /// </param>
    /// <param name="inputBufferSize">The preferred size of the input buffers.</param>
    protected BaseProtocol(int maximumMessageSizeInBytes, int inputBufferSize)
    {
      // Maximum sizes under 125 bytes are rejected before any buffer is allocated.
      if (maximumMessageSizeInBytes < MINIMUM_PAYLOAD_SIZE_IN_BYTES)
      {
        throw new ArgumentOutOfRangeException(
            nameof(maximumMessageSizeInBytes),
            string.Format(
                CultureInfo.InvariantCulture,
                MAXIMUM_MESSAGE_SIZE_ERROR_MESSAGE,
                MINIMUM_PAYLOAD_SIZE_IN_BYTES));
      }

      MaximumMessageSizeInBytes = maximumMessageSizeInBytes;
      InputBufferSize = inputBufferSize;
      buffer = new byte[inputBufferSize];
      // Both buffers are sized from the input buffer size, not from the maximum message size.
      unpackingBuffer = new ByteBuffer(inputBufferSize, true);
      bufferUnpacker = new WebSocketMessageBufferUnpacker();
    }

    /// <see cref="IProtocol.WriteConnectionRequest(INetworkConnection, ConnectionAttributes, in ConnectionRequest)"/>
    public abstract void WriteConnectionRequest(
        INetworkConnection networkConnection,
        ConnectionAttributes connectionAttributes,
        in ConnectionRequest connectionRequest);

    /// <see cref="IProtocol.WriteReconnectionRequest(INetworkConnection, ConnectionAttributes, in ReconnectionRequest)"/>
    public abstract void WriteReconnectionRequest(
        INetworkConnection networkConnection,
        ConnectionAttributes connectionAttributes,
        in ReconnectionRequest reconnectionRequest);

    /// <see cref="IProtocol.ReadConnectionResponse(INetworkConnection, out ConnectionResponse)"/>
    public virtual void ReadConnectionResponse(
        INetworkConnection networkConnection,
        out ConnectionResponse connectionResponse)
    {
      Stream stream = GetInboundPayloadStream(networkConnection);
      // The response must start with protocol byte 35 and then the client's protocol version, 29,
      // before the response code.
      if (stream.ReadExactByte() != PROTOCOL_BYTE)
      {
        throw new InvalidDataException(INVALID_CONNECTION_RESPONSE_ERROR_MESSAGE);
      }
      // A version mismatch gets its own message so it can be told apart from a malformed response.
      if (stream.ReadExactByte() != ProtocolFactory.PROTOCOL_VERSION)
      {
        throw new InvalidDataException(PROTOCOL_VERSION_MISMATCH_ERROR_MESSAGE);
      }

      ConnectionResponse.FromStream(stream, out connectionResponse);
    }

    /// <see cref="IProtocol.WriteMessage(INetworkConnection, IMessage)" />
    public virtual void WriteMessage(
        INetworkConnection networkConnection, IMessage message)
    {
      message.Write(networkConnection.OutboundStream);
    }

    /// <see cref="IProtocol.ReadMessage(INetworkConnection, IClientConnection)"/>
    public void ReadMessage(
        INetworkConnection networkConnection,
        IClientConnection connectionHandler)
    {
      // Each call performs one network read into the shared buffer, so this method is not safe to
      // call from two threads at once.
      EvteNex.DiffusionCore.Connection.Sockets.ReadResult readResult = networkConnection.Read(buffer);

      // A read of zero bytes goes to the connection handler instead of being unpacked as an empty
      // message.
      if (readResult.BytesRead == 0)
      {
        connectionHandler.HandleZeroBytesResult();
        return;
      }

      // Appending and then flipping switches the buffer to reading; the unpacker is left to keep
      // any partial message for the next read.
      unpackingBuffer.Put(buffer, 0, readResult.BytesRead);
      unpackingBuffer.Flip();
      UnpackBuffer(connectionHandler, unpackingBuffer, MaximumMessageSizeInBytes);
    }

    /// <summary>
    /// Unpacks the messages held in a byte buffer and passes them to the
    /// connection handler.
    /// </summary>
    /// <param name="connectionHandler">The connection handler.</param>
    /// <param name="buffer">The <see cref="ByteBuffer"/>.</param>
    /// <param name="maxMessageSize">The maximum message size allowed.</param>
    public void UnpackBuffer(
        IClientConnection connectionHandler,
        ByteBuffer buffer,
        int maxMessageSize)
    {
      try
      {
        bufferUnpacker.Unpack(buffer, connectionHandler, maxMessageSize);
      }
      catch (Exception e)
      {
        LOG.Error(e, "Problem unpacking message: {0}", e.Message);
        // Rethrowing after logging lets the exception reach InboundChannel, which reports it to
        // its observer.
        throw;
      }
    }

    /// <summary>
    /// Obtains the payload stream suitable for the inbound connection.
    /// </summary>
    /// <param name="networkConnection">The inbound network connection.</param>
    /// <returns>The inbound payload stream.</returns>
    protected abstract Stream GetInboundPayloadStream(INetworkConnection networkConnection);
  }
}
