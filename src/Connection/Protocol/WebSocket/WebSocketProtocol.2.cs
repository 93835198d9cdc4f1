/*
 * Carries client traffic as WebSocket over an HTTP upgrade. Connection and reconnection requests
 * are sent as a GET with upgrade headers plus session fields, and the server's 101 answer is
 * checked against the expected accept key. Each message is then sent as one binary frame. Incoming
 * data is read by skipping close, ping and pong frames and returning a stream over the next text
 * or binary frame's payload, unmasked when the frame carries a mask. One random request key is
 * made per instance and is used by every request it writes and by the response check.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using EvteNex.ClientInterface.Common;
using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Extensions;
using EvteNex.DiffusionCore.ExtensionMethods;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Connection.Protocol.WebSocket
{
#pragma warning disable CA1815 // Override equals and operator equals on value types
#pragma warning disable CA1066 // Implement IEquatable when overriding Object.Equals

  internal sealed class WebSocketProtocol : BaseProtocol
  {
    /// <summary>
    /// 130 has its high four bits equal to 8, the same value the reader requires, and its low four
    /// bits give opcode 2, DATA_FRAME_BINARY.
    /// </summary>
    private const byte BINARY_FRAME_PREFIX = 130;
    private const byte PAYLOAD_LENGTH_LIMIT_2 = 126;
    private const byte PAYLOAD_LENGTH_LIMIT_8 = 127;
    private const byte VALID_HEADER_FLAG = 8;
    private const byte OP_CODE_MASK = 15;
    private const byte DATA_FRAME_TEXT = 1;
    private const byte DATA_FRAME_BINARY = 2;
    private const byte CONTROL_FRAME_CLOSE = 8;
    private const byte CONTROL_FRAME_PING = 9;
    private const byte CONTROL_FRAME_PONG = 10;
    private const byte MASKING_FLAG_MASK = 128;
    private const byte PAYLOAD_LENGTH_MASK = 127;
    private const byte CLIENT_VERSION = 29;
    private const byte CLIENT_TYPE = 10;
    private const string UNSUPPORTED_HEADER_ERROR_MESSAGE =
      "Http fragmentation and extensions are not supported.";
    private const string INVALID_OP_CODE_ERROR_MESSAGE = "Invalid opcode {0} received.";
    private const string INVALID_PAYLOAD_LENGTH_ERROR_MESSAGE = "Invalid payload length of {0} bytes.";
    private const string INVALID_LENGTH_ENCODING_ERROR_MESSAGE = "Invalid payload length encoding.";
    private const string MAXIMUM_PAYLOAD_LENGTH_ERROR_MESSAGE = "Maximum payload length of {0} bytes exceeded.";
    private readonly string requestKey;
    private const string INVALID_HTTP_RESPONSE_ERROR_MESSAGE = "Invalid Http response.";
    private const string SECURITY_KEY_ERROR_MESSAGE = "Invalid websocket security key.";
    private const string WEBSOCKET_GUID = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
    private const string WEB_SOCKET_HTTP_RESPONSE_V10 = "HTTP/1.1 101 Switching Protocols";
    private const string WEBSOCKET_ACCEPT = "Sec-WebSocket-Accept";

    public string RequestKey => requestKey;

    /// <summary>
    /// Sixteen bytes that first seed the request key and are then reused as scratch space for
    /// extended lengths when writing and reading frames.
    /// </summary>
    private readonly byte[] buffer = new byte[16];

    public WebSocketProtocol(int maximumMessageSizeInBytes, int inputBufferSize)
      : base(maximumMessageSizeInBytes, inputBufferSize)
    {
      // 16 random bytes in Base64 give a 24-character key.
      ThreadRandom.Value.NextBytes(buffer);
      requestKey = Convert.ToBase64String(buffer);
    }

    public override void WriteConnectionRequest(
      INetworkConnection networkConnection,
      ConnectionAttributes connectionAttributes,
      in ConnectionRequest connectionRequest)
    {
      // Builds a flat JSON object of string pairs, passing each key and value through Escape; for
      // example, properties a=1 and b=2 give {"a":"1","b":"2"}.
      string EncodeProperties(System.Collections.Generic.IReadOnlyDictionary<string, string> properties)
      {
        var json = new System.Text.StringBuilder(properties.Count * 16).Append('{');
        var first = true;
        foreach (var kv in properties)
        {
          if (first)
          {
            first = false;
          }
          else
          {
            json.Append(',');
          }

          json.Append('"').Append(kv.Key.Escape()).Append("\":\"").Append(kv.Value.Escape())
            .Append('"');
        }

        return json.Append('}').ToString();
      }

      // Writes the credentials type code as one byte, then the credentials bytes, through
      // EncodedDataCodec. Only the written part of the memory buffer is Base64-encoded, because
      // GetBuffer can return a longer array.
      string EncodeCredentials(EvteNex.DiffusionCore.Client.Types.ICredentials credentials)
      {
        var typeValue = credentials.Type.Code;
        var credentialsValue = credentials.ToBytes();

        using var credentialsStream = new MemoryStream(credentialsValue.Length + 1);
        EncodedDataCodec.WriteByte(credentialsStream, typeValue);
        EncodedDataCodec.WriteBytes(credentialsStream, credentialsValue);
        return Convert.ToBase64String(
          credentialsStream.GetBuffer(), 0, (int)credentialsStream.Length);
      }

      var httpHeaders = CreateHttpRequest(connectionAttributes.Destination)
        .Add("username", connectionRequest.Principal);

      //  Send encoded credentials if the type is not NONE
      if (!ReferenceEquals(
            connectionRequest.Credentials.Type,
            EvteNex.DiffusionCore.Client.Types.CredentialsType.NONE))
      {
        httpHeaders.Add("password", EncodeCredentials(connectionRequest.Credentials));
      }

      //  Send properties in a JSON object if there are any
      //  If there are no properties then don't try to send the JSON!
      if (connectionRequest.Properties.Count > 0)
      {
        //  This is a little bit ugly, but we escape the properties string twice
        //  so that it safely goes into the HTTP header
        httpHeaders.Add("sp", Uri.EscapeDataString(EncodeProperties(connectionRequest.Properties)));
      }

      httpHeaders.Add(
          "r", connectionAttributes.ReconnectionTimeout.ToString(CultureInfo.InvariantCulture))
        .WriteToStream(networkConnection.OutboundStream);
      // Flushing pushes the whole request out before the caller waits for the response.
      networkConnection.OutboundStream.Flush();
    }

    public override void WriteReconnectionRequest(
      INetworkConnection networkConnection,
      ConnectionAttributes connectionAttributes,
      in ReconnectionRequest reconnectionRequest)
    {
      // A reconnection request carries the session token and the two sequence numbers in place of
      // the username, credentials and properties.
      CreateHttpRequest(connectionAttributes.Destination)
        .Add("c", reconnectionRequest.SessionToken.ToString())
        .Add("cs", reconnectionRequest.AvailableClientSequence
          .ToString(CultureInfo.InvariantCulture))
        .Add(
          "ss",
          reconnectionRequest.LastServerSequence.ToString(CultureInfo.InvariantCulture))
        .WriteToStream(networkConnection.OutboundStream);
      networkConnection.OutboundStream.Flush();
    }

    /// <summary>
    /// Holds the headers shared by both requests; the Sec-WebSocket-Key value is the per-instance
    /// key that ExpectedResponseKey hashes.
    /// </summary>
    private HttpHeaders CreateHttpRequest(Uri uri) =>
      HttpHeaders.CreateGetHeader(uri)
        .Add("Upgrade", "WebSocket")
        .Add("Connection", "Upgrade")
        .Add("Sec-Websocket-Version", "13")
        .Add(
          "Origin",
          string.Format("http://{0}:{1}", Uri.EscapeUriString(uri.Host), uri.Port))
        .Add("Sec-WebSocket-Key", requestKey)
        .Add("v", CLIENT_VERSION.ToString(CultureInfo.InvariantCulture))
        .Add("ty", "WN")
        .Add("ca", CLIENT_TYPE.ToString(CultureInfo.InvariantCulture));

    public override void ReadConnectionResponse(
      INetworkConnection networkConnection,
      out ConnectionResponse connectionResponse)
    {
      // The HTTP response head must be consumed first, so that the base class reads the connection
      // response from the bytes that follow it.
      ReadConnectionResponseHeader(networkConnection);
      base.ReadConnectionResponse(networkConnection, out connectionResponse);
    }

    public bool ReadConnectionResponseHeader(INetworkConnection networkConnection)
    {
      HttpHeaders fromStream = HttpHeaders.FromStream(networkConnection.InboundStream);
      // The status line must match exactly, ignoring case, so any other status is rejected.
      if (!fromStream.InitialHeader.Equals(
        WEB_SOCKET_HTTP_RESPONSE_V10,
        StringComparison.OrdinalIgnoreCase))
        throw new InvalidDataException(INVALID_HTTP_RESPONSE_ERROR_MESSAGE);
      // A missing Sec-WebSocket-Accept header gives null, which never equals the expected key, so
      // it is rejected too.
      if (!string.Equals(fromStream.GetValue(WEBSOCKET_ACCEPT), ExpectedResponseKey(), StringComparison.Ordinal))
        throw new InvalidDataException(SECURITY_KEY_ERROR_MESSAGE);
      return true;
    }

    /// <summary>
    /// Hashes the ASCII request key joined to the fixed GUID with SHA-1 and Base64-encodes the
    /// 20-byte hash, giving the WebSocket accept value.
    /// </summary>
    private string ExpectedResponseKey()
    {
      using SHA1Managed sha1 = new SHA1Managed();

      sha1.ComputeHash(
        System.Text.Encoding.ASCII.GetBytes(requestKey + WEBSOCKET_GUID));
      return Convert.ToBase64String(sha1.Hash);
    }

    public override void WriteMessage(INetworkConnection networkConnection, Messaging.IMessage message)
    {
      Stream outboundStream = networkConnection.OutboundStream;
      outboundStream.WriteByte(BINARY_FRAME_PREFIX);
      // The length written is one more than message.Size. For example, Size 124 gives 125 in the
      // single length byte. Size 125 gives 126, so the byte 126 is followed by the two bytes 0 and
      // 126. Size 65535 gives 65536 and uses the 8-byte form.
      int size = message.Size + 1;
      // Every length byte written here is below 128, so the mask bit stays clear and outgoing
      // frames are unmasked.
      switch (size)
      {
        case int _ when size < PAYLOAD_LENGTH_LIMIT_2:
          outboundStream.WriteByte((byte)size);
          break;
        case int _ when size < ushort.MaxValue + 1:
          outboundStream.WriteByte(PAYLOAD_LENGTH_LIMIT_2);
          FlexibleBitConverter.GetBytes((short)size, buffer, 0, ByteOrder.MostSignificantByte);
          outboundStream.Write(buffer, 0, 2);
          break;
        default:
          outboundStream.WriteByte(PAYLOAD_LENGTH_LIMIT_8);
          FlexibleBitConverter.GetBytes((long)size, buffer, 0, ByteOrder.MostSignificantByte);
          outboundStream.Write(buffer, 0, 8);
          break;
      }
      base.WriteMessage(networkConnection, message);
    }

    /// <summary>
    /// Reads frame headers until it finds a text or binary frame, reading and discarding the
    /// payload of each close, ping or pong frame on the way. It then returns a stream limited to
    /// that data frame's payload.
    /// </summary>
    protected override Stream GetInboundPayloadStream(INetworkConnection networkConnection)
    {
      Stream inboundStream = networkConnection.InboundStream;
      var payloadDataLength = 0;
      var masked = false;
      var skipWebSocketControlFrames = false;
      var flags = new byte[4];
      do
      {
        byte prefix = inboundStream.ReadExactByte();
        // Only a first byte whose top bit is set and whose next three bits are clear passes: 130
        // passes, while 2, which has the top bit clear, fails.
        if ((byte)(prefix >> 4) != VALID_HEADER_FLAG)
          throw new InvalidDataException(UNSUPPORTED_HEADER_ERROR_MESSAGE);
        switch (prefix & OP_CODE_MASK)
        {
          case DATA_FRAME_TEXT:
          case DATA_FRAME_BINARY:
            skipWebSocketControlFrames = false;
            break;
          case CONTROL_FRAME_CLOSE:
          case CONTROL_FRAME_PING:
          case CONTROL_FRAME_PONG:
            skipWebSocketControlFrames = true;
            break;
          default:
            throw new InvalidDataException(string.Format(
              CultureInfo.InvariantCulture,
              INVALID_OP_CODE_ERROR_MESSAGE,
              prefix & OP_CODE_MASK));
        }
        prefix = inboundStream.ReadExactByte();
        // The top bit of the second byte flags a masked payload, and its low seven bits are the
        // length field: below 126 it is the length itself, while 126 and 127 mean 2 or 8 more
        // length bytes follow.
        masked = (byte)(prefix & MASKING_FLAG_MASK) > 0;
        int lengthField;
        switch (lengthField = prefix & PAYLOAD_LENGTH_MASK)
        {
          case PAYLOAD_LENGTH_LIMIT_2:
            inboundStream.ReadExact(buffer, 0, 2);
            payloadDataLength = FlexibleBitConverter.ToUInt16(buffer, 0, ByteOrder.MostSignificantByte);
            break;
          case PAYLOAD_LENGTH_LIMIT_8:
            inboundStream.ReadExact(buffer, 0, 8);
            ulong extendedLength = FlexibleBitConverter.ToUInt64(buffer, 0, ByteOrder.MostSignificantByte);
            // Lengths above int.MaxValue are rejected, so the cast below cannot overflow.
            if (extendedLength > int.MaxValue)
              throw new InvalidDataException(string.Format(
                CultureInfo.InvariantCulture, INVALID_PAYLOAD_LENGTH_ERROR_MESSAGE, extendedLength));
            payloadDataLength = (int)extendedLength;
            break;
          default:
            if (lengthField < PAYLOAD_LENGTH_LIMIT_2)
            {
              payloadDataLength = lengthField;
              break;
            }
            throw new InvalidDataException(INVALID_LENGTH_ENCODING_ERROR_MESSAGE);
        }
        // The size limit applies to control frames as well, before their payload is skipped.
        if (payloadDataLength > MaximumMessageSizeInBytes)
          throw new InvalidDataException(string.Format(
            CultureInfo.InvariantCulture, MAXIMUM_PAYLOAD_LENGTH_ERROR_MESSAGE, MaximumMessageSizeInBytes));
        if (masked)
          inboundStream.ReadExact(flags, 0, flags.Length);
        if (skipWebSocketControlFrames)
        {
          // A fresh array of the payload's size, which hides the 16-byte field, holds the skipped
          // bytes.
          var buffer = new byte[payloadDataLength];
          inboundStream.ReadExact(buffer, 0, buffer.Length);
        }
      }
      while (skipWebSocketControlFrames);
      return new WebSocketProtocol.PayloadStream(
        inboundStream, payloadDataLength, masked ? flags : null);
    }

    /// <summary>
    /// Read-only view over the next payloadLength bytes of the inbound stream. Each byte is
    /// unmasked by XOR with the mask byte at its payload position modulo the mask length. It
    /// reports end of data once that many bytes are read and never reads past the payload, so the
    /// next frame header stays in the inbound stream.
    /// </summary>
    private sealed class PayloadStream : Stream
    {
      private readonly Stream stream;
      private readonly int payloadLength;
      private readonly byte[] mask;
      private int currentPosition;

      public override bool CanRead => stream.CanRead;

      public override bool CanSeek => false;

      public override bool CanWrite => false;

      public override long Length => payloadLength;

      public override long Position
      {
        get => currentPosition;

        set => throw new NotSupportedException();
      }

      public PayloadStream(Stream stream, int payloadLength, byte[] mask)
      {
        this.stream = stream;
        this.payloadLength = payloadLength;
        this.mask = mask;
      }

      public override int ReadByte()
      {
        if (currentPosition == payloadLength) return -1;
        int data = stream.ReadByte();
        // If the inbound stream ends early, the payload is marked finished so later reads report
        // end of data.
        if (data < 0)
        {
          currentPosition = payloadLength;
          return data;
        }
        if (mask != null)
          data ^= mask[currentPosition % mask.Length];
        ++currentPosition;
        return data;
      }

      public override int Read(byte[] buffer, int offset, int count)
      {
        if (currentPosition == payloadLength) return 0;
        buffer.CheckBounds(offset, count);
        // Clamping keeps a read inside this payload: with 10 bytes left, a request for 100 reads
        // 10.
        if (currentPosition + count > payloadLength) count = payloadLength - currentPosition;
        var totalRead = 0;
        // Loops until the whole clamped count has arrived, so a read returns either that count or
        // 0.
        while (totalRead < count)
        {
          int read = stream.Read(buffer, offset + totalRead, count - totalRead);
          if (read <= 0)
          {
            currentPosition = payloadLength;
            return 0;
          }
          totalRead += read;
        }
        if (mask != null)
        {
          int length = mask.Length;
          for (var index = 0; index < totalRead; ++index)
          {
            // The mask index uses the position from before this read, so the mask stays aligned
            // across several reads.
            buffer[offset + index] ^= mask[(currentPosition + index) % length];
          }
        }
        currentPosition += totalRead;
        return totalRead;
      }

      public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

      public override void SetLength(long value) => throw new NotSupportedException();

      public override void Flush() => throw new NotSupportedException();

      public override void Write(byte[] buffer, int offset, int count) =>
        throw new NotSupportedException();
    }
  }
}
