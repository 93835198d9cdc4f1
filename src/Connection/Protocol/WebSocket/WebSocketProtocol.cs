/*
 * Implements the client side of the WebSocket handshake and the framing that carries Diffusion
 * connection data and messages. Connection and reconnection requests are written as an HTTP
 * upgrade request, followed at once by a masked binary frame holding the session data, and both
 * are flushed together. The reply is read as HTTP headers: a 3xx status becomes a redirect
 * response, while a 101 must carry the accept key derived from the random request key before
 * base-class reading continues. Inbound frame headers are then parsed, control frames are skipped,
 * and the payload is handed out through a length-limited stream that removes any mask.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using EvteNex.ClientInterface.Common;
using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Utils;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.DiffusionCore.Connection.Connectors.ExternalClient;
using EvteNex.DiffusionCore.Serialization.Encoding;
using RandomNumberGenerator = System.Security.Cryptography.RandomNumberGenerator;

namespace EvteNex.ClientInterface.Connection.Protocol.WebSocket
{
    /// <summary>
    /// This class implements the client side of the WebSocket protocol.
    /// </summary>
    internal sealed class WebSocketProtocol : BaseProtocol
    {
        /// <summary>
        /// The top four bits of the first frame byte must be exactly 1000: the final-fragment bit
        /// is set and the three reserved bits are clear, which rules out fragmented frames and
        /// extensions.
        /// </summary>
        private const byte VALID_HEADER_FLAG = 0x08;
        private const byte OP_CODE_MASK = 0x0F;
        private const byte PAYLOAD_LENGTH_MASK = 0x7F;
        /// <summary>
        /// Second byte of the common connection data, telling a first connection from a
        /// reconnection.
        /// </summary>
        private const byte CONNECT_BYTE = 0;
        private const byte RECONNECT_BYTE = 1;
        private const byte PROTOCOL_VERSION = 31;
        private const byte CLIENT_TYPE = 8;
        private const byte CLIENT_API = 10;
        private const int TEXT_FRAME_OPCODE = 1;
        private const int BINARY_FRAME_OPCODE = 2;
        private const int CONNECTION_CLOSE_OPCODE = 8;
        private const int PING_OPCODE = 9;
        private const int PONG_OPCODE = 10;
        private const string RESPONSE_STATUS_LINE = "HTTP/1.1 101 Switching Protocols";
        private const string ACCEPT_HEADER = "Sec-WebSocket-Accept";
        private const string ACCEPT_HEADER_MAGIC_KEY = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        private const string UNSUPPORTED_HEADER_ERROR_MESSAGE =
            "Http fragmentation and extensions are not supported.";
        private const string INVALID_OP_CODE_ERROR_MESSAGE =
            "Invalid opcode {0} received.";
        private const string INVALID_PAYLOAD_LENGTH_ERROR_MESSAGE =
            "Invalid payload length of {0} bytes.";
        private const string INVALID_LENGTH_ENCODING_ERROR_MESSAGE =
            "Invalid payload length encoding.";
        private const string MAXIMUM_PAYLOAD_LENGTH_ERROR_MESSAGE =
            "Maximum payload length of {0} bytes exceeded.";
        private const string INVALID_HTTP_RESPONSE_ERROR_MESSAGE =
            "Invalid Http response.";
        private const string SECURITY_KEY_ERROR_MESSAGE =
            "Invalid websocket security key.";
        private const string CONNECT_INITIAL = "connect=initial";
        /// <summary>
        /// Shared generator for the per-frame mask keys, separate from the ThreadRandom source used
        /// for the request key.
        /// </summary>
        private static readonly RandomNumberGenerator MASK_KEY_GENERATOR =
            RandomNumberGenerator.Create();


        /// <summary>
        /// Gets the random key string in Base64 to identify the websocket protocol.
        /// </summary>
        /// <value>The random key string in Base64 to identify the websocket protocol.</value>
        private readonly string requestKey;
        /// <summary>
        /// Computed once per instance from 16 random bytes, so it is a 24-character Base64 string;
        /// it is sent in the upgrade request and also feeds ExpectedResponseKey.
        /// </summary>
        public string RequestKey
        {
            get
            {
                return requestKey;
            }
        }

        /// <summary>
        /// Buffer used for storing the header data.
        /// </summary>
        private readonly byte[] buffer = new byte[16];

        /// <summary>
        /// Initializes an instance of <see cref="WebSocketProtocol"/>.
        /// </summary>
        /// <param name="maximumMessageSizeInBytes">The maxium size of message.</param>
        /// <param name="inputBufferSize">The size of input buffer.</param>
        public WebSocketProtocol(
            int maximumMessageSizeInBytes,
            int inputBufferSize) : base(maximumMessageSizeInBytes, inputBufferSize)
        {
            // The header buffer doubles as the source of the request key. It is filled with random
            // bytes and encoded before any frame length is written into it, so its later reuse as
            // scratch space does not affect the string already built.
            ThreadRandom.Value.NextBytes(buffer);
            requestKey = Convert.ToBase64String(buffer);
        }

        /// <inheritdoc/>
        public override void WriteConnectionRequest(
            INetworkConnection networkConnection,
            ConnectionAttributes connectionAttributes,
            in ConnectionRequest connectionRequest)
        {
            // Writes the property count followed by each key and value, in the dictionary's
            // enumeration order.
            void WriteProperties(Stream output, IReadOnlyDictionary<string, string> properties)
            {
                EncodedDataCodec.WriteInt32(output, properties.Count);
                foreach (KeyValuePair<string, string> pair in properties)
                {
                    EncodedDataCodec.WriteString(output, pair.Key);
                    EncodedDataCodec.WriteString(output, pair.Value);
                }
            }

            void WriteCredentials(Stream output, ICredentials credentials)
            {
                EncodedDataCodec.WriteByte(output, credentials.Type.Code);
                EncodedDataCodec.WriteBytes(output, credentials.ToBytes());
            }

            Stream outbound = networkConnection.OutboundStream;
            Uri destination = connectionAttributes.Destination;
            string queryPrefix = destination.Query.TrimStart('?');
            Uri uri = new UriBuilder(destination.AbsoluteUri)
            {
                Query = queryPrefix.Length == 0
                    ? CONNECT_INITIAL
                    : queryPrefix + '&' + CONNECT_INITIAL
            }.Uri;
            // The upgrade request and the connection frame are written back to back without
            // waiting for the 101 reply; the single Flush at the end sends both.
            CreateHttpRequest(uri).WriteToStream(outbound);
            using (MemoryStream stream = new MemoryStream())
            {
                // The frame body holds, in order, the four common bytes, the reconnection timeout,
                // the principal, the credentials and the properties.
                WriteCommonConnectionData(stream, CONNECT_BYTE);
                EncodedDataCodec.WriteInt32(stream, connectionAttributes.ReconnectionTimeout);
                EncodedDataCodec.WriteString(stream, connectionRequest.Principal);
                WriteCredentials(stream, connectionRequest.Credentials);
                WriteProperties(stream, connectionRequest.Properties);
                WriteFrame(outbound, stream);
            }
            outbound.Flush();
        }

        /// <inheritdoc/>
        public override void WriteReconnectionRequest(
            INetworkConnection networkConnection,
            ConnectionAttributes connectionAttributes,
            in ReconnectionRequest reconnectionRequest)
        {
            Stream outbound = networkConnection.OutboundStream;
            // Unlike the first connection, the destination URI is used unchanged, without
            // connect=initial.
            CreateHttpRequest(connectionAttributes.Destination).WriteToStream(outbound);
            using (MemoryStream stream = new MemoryStream())
            {
                // After the common bytes come the session token as a string and the two sequence
                // numbers, available client sequence first.
                WriteCommonConnectionData(stream, RECONNECT_BYTE);
                EncodedDataCodec.WriteString(stream, reconnectionRequest.SessionToken.ToString());
                EncodedDataCodec.WriteInt32(stream, reconnectionRequest.AvailableClientSequence);
                EncodedDataCodec.WriteInt32(stream, reconnectionRequest.LastServerSequence);
                WriteFrame(outbound, stream);
            }
            outbound.Flush();
        }

        /// <summary>
        /// Writes the protocol version, the connect or reconnect byte, the client type and the
        /// client API as four single bytes.
        /// </summary>
        private static void WriteCommonConnectionData(
            Stream stream,
            byte connectOrReconnectByte)
        {
            stream.WriteByte(PROTOCOL_VERSION);
            stream.WriteByte(connectOrReconnectByte);
            stream.WriteByte(CLIENT_TYPE);
            stream.WriteByte(CLIENT_API);
        }

        /// <summary>
        /// Write a WebSocket frame.
        /// </summary>
        /// <param name="stream">The stream to write</param>
        /// <param name="payload">The payload stream to write</param>
        private void WriteFrame(Stream stream, MemoryStream payload)
        {
            // The payload is sent as one binary frame with the mask flag set, and the length
            // encoding depends on its size. Lengths of 65536 or more use eight big-endian bytes;
            // for example, 70000 is written as 00 00 00 00 00 01 11 70.
            int length = (int)payload.Length;
            stream.WriteByte(WebSocketConstants.BINARY_FRAME_PREFIX);
            if (length < WebSocketConstants.PAYLOAD_LENGTH_SIZE_2)
            {
                stream.WriteByte((byte)(WebSocketConstants.HAS_MASK_FLAG | length));
            }
            else if (length < 65536)
            {
                stream.WriteByte((byte)(WebSocketConstants.HAS_MASK_FLAG | WebSocketConstants.PAYLOAD_LENGTH_SIZE_2));
                // Casting to short keeps the low 16 bits, so lengths from 32768 to 65535 still
                // yield the right two big-endian bytes.
                FlexibleBitConverter.GetBytes(
                    (short)length,
                    buffer,
                    0,
                    ByteOrder.MostSignificantByte);
                stream.Write(buffer, 0, 2);
            }
            else
            {
                stream.WriteByte((byte)(WebSocketConstants.HAS_MASK_FLAG | WebSocketConstants.PAYLOAD_LENGTH_SIZE_8));
                FlexibleBitConverter.GetBytes(
                    (long)length,
                    buffer,
                    0,
                    ByteOrder.MostSignificantByte);
                stream.Write(buffer, 0, 8);
            }
            // A new random mask key is drawn for every frame and written right after the length.
            byte[] maskKey = new byte[WebSocketConstants.MASK_SIZE];
            MASK_KEY_GENERATOR.GetBytes(maskKey);
            stream.Write(maskKey, 0, WebSocketConstants.MASK_SIZE);
            // Masks in place in the MemoryStream's own buffer, which may be longer than the data,
            // so only the first length bytes are XORed and written; the payload stream's contents
            // stay masked afterwards.
            byte[] content = payload.GetBuffer();
            for (int i = 0; i < length; i++)
            {
                content[i] ^= maskKey[i % WebSocketConstants.MASK_SIZE];
            }
            stream.Write(content, 0, length);
        }

        /// <summary>
        /// Create a HTTP request for connection and reconnection.
        /// </summary>
        /// <param name="uri">The request URI.</param>
        /// <returns>A <see cref="HttpHeaders"/> contains the request for
        /// connection or reconnection.</returns>
        private HttpHeaders CreateHttpRequest(Uri uri)
        {
            // The key header is what the server's Sec-WebSocket-Accept reply is checked against in
            // TryReadRedirectResponse; the version header carries PROTOCOL_VERSION as decimal
            // text.
            return HttpHeaders.CreateGetHeader(uri)
                .Add("Upgrade", "WebSocket")
                .Add("Connection", "Upgrade")
                .Add("Sec-Websocket-Version", "13")
                .Add("Sec-WebSocket-Key", this.requestKey)
                .Add(
                    HttpConstants.VERSION_HEADER,
                    PROTOCOL_VERSION
                        .ToString(CultureInfo.InvariantCulture)
                );
        }

        /// <inheritdoc/>
        public override void ReadConnectionResponse(
            INetworkConnection networkConnection,
            out ConnectionResponse connectionResponse)
        {
            // Both the handshake check and redirect detection happen in TryReadRedirectResponse;
            // only a verified 101 reply goes on to the base-class reading.
            if (TryReadRedirectResponse(networkConnection, out connectionResponse))
            {
                return;
            }

            base.ReadConnectionResponse(networkConnection, out connectionResponse);
        }

        /// <summary>
        /// Reads the start of a reconnection response from the server
        /// and returns the redirect response.
        /// </summary>
        /// <param name="networkConnection">The network connection.</param>
        /// <param name="connectionResponse">The reconnection response</param>
        /// <returns><c>true</c> if the response was a redirect response, else <c>false</c>.</returns>
        public bool TryReadRedirectResponse(INetworkConnection networkConnection,
            out ConnectionResponse connectionResponse)
        {
            // Reads the HTTP response headers from the inbound stream before any frame is read.
            HttpHeaders response = HttpHeaders.FromStream(networkConnection.InboundStream);
            string initialHeader = response.InitialHeader;
            // Only this exact status line, compared without regard to case, counts as the upgrade;
            // a 101 with another reason phrase is parsed as a status code, falls outside 300 to
            // 399 and throws.
            if (!initialHeader.Equals(
                    RESPONSE_STATUS_LINE,
                    StringComparison.OrdinalIgnoreCase))
            {
                int statusCode = ParseStatusCode(initialHeader);
                // Any other status outside the 3xx range, such as 200 or 404, is treated as an
                // invalid response.
                if (statusCode < 300 || statusCode > 399)
                {
                    throw new System.IO.InvalidDataException(
                        INVALID_HTTP_RESPONSE_ERROR_MESSAGE);
                }

                // The redirect carries the status code, the full status line and the Location
                // header value.
                connectionResponse = ConnectionResponse.CreateRedirectResponse(
                    statusCode,
                    initialHeader,
                    response.GetValue("Location"));
                return true;
            }
            // The server must return Base64(SHA-1(key + magic key)) in Sec-WebSocket-Accept,
            // compared case-sensitively; any other value fails the handshake.
            if (!String.Equals(
                    response.GetValue(ACCEPT_HEADER),
                    ExpectedResponseKey(),
                    StringComparison.Ordinal))
            {
                throw new System.IO.InvalidDataException(SECURITY_KEY_ERROR_MESSAGE);
            }

            // Returning false with a default response tells the caller the handshake succeeded and
            // the normal connection response still has to be read.
            connectionResponse = default;
            return false;
        }

        /// <summary>
        /// Extracts the status code from a status line.
        /// </summary>
        /// <param name="statusLine">The status line to parse.</param>
        /// <returns>The status code.</returns>
        private static int ParseStatusCode(string statusLine)
        {
            // For HTTP/1.1 302 Found, first is 8, the scan stops at the space at index 12, and the
            // substring starting at 9 with length 3 is 302.
            int first = statusLine.IndexOf(' ');
            if (first == -1)
            {
                throw new ConnectionException(
                    "Malformed status line: " + StringUtils.Printable(statusLine));
            }
            int last = first + 1;
            while (last < statusLine.Length && !Char.IsWhiteSpace(statusLine[last]))
            {
                ++last;
            }
            string statusCodeStr = statusLine.Substring(first + 1, last - (first + 1));
            // NumberStyles.None rejects signs and surrounding whitespace, and the length check
            // rejects tokens such as 30 or 3020; both cases throw ConnectionException.
            if (statusCodeStr.Length != 3
                || !Int32.TryParse(
                    statusCodeStr,
                    NumberStyles.None,
                    CultureInfo.InvariantCulture,
                    out var statusCode))
            {
                throw new ConnectionException(
                    "No 3-digit HTTP status code found: " + StringUtils.Printable(statusLine));
            }

            return statusCode;
        }

        /// <summary>
        /// Generate an expected Sec-WebSocket-Accept in the HTTP response.
        /// </summary>
        /// <returns>A generated key.</returns>
        private string ExpectedResponseKey()
        {
            // A new SHA1 instance is created and disposed on each call; the ASCII bytes of the
            // request key plus the fixed magic key are hashed, and the 20-byte digest is Base64
            // encoded.
            using (System.Security.Cryptography.SHA1 sha1 = System.Security.Cryptography.SHA1.Create())
            {
                return Convert.ToBase64String(
                    sha1.ComputeHash(
                        System.Text.Encoding.ASCII.GetBytes(
                            requestKey + ACCEPT_HEADER_MAGIC_KEY)));
            }
        }

        /// <inheritdoc/>
        public override void WriteMessage(INetworkConnection networkConnection, IMessage message)
        {
            // The message is serialized into memory first because the frame header needs the
            // length before any payload is written; no Flush is done here, unlike the request
            // writers.
            using (MemoryStream stream = new MemoryStream(message.Size + 1))
            {
                message.Write(stream);
                WriteFrame(networkConnection.OutboundStream, stream);
            }
        }

        /// <inheritdoc/>
        protected override Stream GetInboundPayloadStream(INetworkConnection networkConnection)
        {
            // Reads frame headers until a text or binary frame arrives, reading and discarding the
            // payloads of close, ping and pong frames without replying; the returned stream starts
            // at the data frame's payload.
            Stream inboundStream = networkConnection.InboundStream;
            bool decoding;
            bool masked;
            int length;
            byte[] mask = new byte[WebSocketConstants.MASK_SIZE];
            do
            {
                byte first = inboundStream.ReadExactByte();
                if ((first >> 4) != VALID_HEADER_FLAG)
                {
                    throw new System.IO.InvalidDataException(UNSUPPORTED_HEADER_ERROR_MESSAGE);
                }
                // Text and binary frames end the loop; any opcode not listed throws, including
                // continuation frames with opcode 0.
                int opcode = first & OP_CODE_MASK;
                switch (opcode)
                {
                    case TEXT_FRAME_OPCODE:
                    case BINARY_FRAME_OPCODE:
                        decoding = false;
                        break;
                    case CONNECTION_CLOSE_OPCODE:
                    case PING_OPCODE:
                    case PONG_OPCODE:
                        decoding = true;
                        break;
                    default:
                        throw new System.IO.InvalidDataException(
                            String.Format(CultureInfo.InvariantCulture,
                            INVALID_OP_CODE_ERROR_MESSAGE, first & OP_CODE_MASK));
                }
                byte second = inboundStream.ReadExactByte();
                masked = (second & WebSocketConstants.HAS_MASK_FLAG) != 0;
                // The low seven bits give the length directly, or select a two-byte or eight-byte
                // big-endian length that follows.
                int lengthField = second & PAYLOAD_LENGTH_MASK;
                if (lengthField < WebSocketConstants.PAYLOAD_LENGTH_SIZE_2)
                {
                    length = lengthField;
                }
                else if (lengthField == WebSocketConstants.PAYLOAD_LENGTH_SIZE_2)
                {
                    inboundStream.ReadExact(buffer, 0, 2);
                    length = FlexibleBitConverter.ToUInt16(
                        buffer,
                        0,
                        ByteOrder.MostSignificantByte);
                }
                else if (lengthField == WebSocketConstants.PAYLOAD_LENGTH_SIZE_8)
                {
                    inboundStream.ReadExact(buffer, 0, 8);
                    ulong value = FlexibleBitConverter.ToUInt64(
                        buffer,
                        0,
                        ByteOrder.MostSignificantByte);
                    // Eight-byte lengths above int.MaxValue are rejected because length is an int.
                    if (value > int.MaxValue)
                    {
                        throw new System.IO.InvalidDataException(
                            String.Format(CultureInfo.InvariantCulture,
                            INVALID_PAYLOAD_LENGTH_ERROR_MESSAGE, value));
                    }

                    length = (int)value;
                }
                else
                {
                    throw new System.IO.InvalidDataException(INVALID_LENGTH_ENCODING_ERROR_MESSAGE);
                }
                // guard against excessively large byte[] allocations
                if (length > MaximumMessageSizeInBytes)
                {
                    throw new System.IO.InvalidDataException(
                        String.Format(CultureInfo.InvariantCulture,
                        MAXIMUM_PAYLOAD_LENGTH_ERROR_MESSAGE, MaximumMessageSizeInBytes));
                }
                // The mask key follows the length; a frame without the mask flag is returned with
                // a null mask, so its bytes pass through as read.
                if (masked)
                {
                    inboundStream.ReadExact(mask, 0, mask.Length);
                }
                // Control frames go through the same size check, so an oversized ping also fails
                // the read.
                if (decoding)
                {
                    // read and discard the payload
                    byte[] discard = new byte[length];
                    inboundStream.ReadExact(discard, 0, discard.Length);
                }
            }
            while (decoding);

            // After the loop, length, masked and mask describe the last header read, which is
            // always a text or binary frame.
            return new PayloadStream(inboundStream, length, masked ? mask : null);
        }

        /// <summary>
        /// Stream for reading a WebSocket payload.
        /// </summary>
        private sealed class PayloadStream : Stream
        {
            /// <summary>
            /// Underlying stream.
            /// </summary>
            private readonly Stream stream;

            /// <summary>
            /// Payload length of the WebSocket.
            /// </summary>
            private readonly int payloadLength;

            /// <summary>
            /// The mask of the WebSocket.
            /// </summary>
            /// <remarks>If it is null, no mask is used.</remarks>
            private readonly byte[] mask;

            public override bool CanRead => stream.CanRead;

            public override bool CanSeek => false;

            public override bool CanWrite => false;

            /// <summary>
            /// Reports the payload length from the frame header, not the bytes still left.
            /// </summary>
            public override long Length => payloadLength;

            /// <summary>
            /// Current position.
            /// </summary>
            private int currentPosition;
            /// <summary>
            /// Counts payload bytes consumed so far; this is also the index used to pick the mask
            /// byte.
            /// </summary>
            public override long Position
            {
                get
                {
                    return currentPosition;
                }
                set
                {
                    throw new System.NotSupportedException();
                }
            }

            /// <summary>
            /// Initializes an instance of <see cref="PayloadStream"/>.
            /// </summary>
            /// <param name="stream">The underlying input stream.</param>
            /// <param name="payloadLength">The payload length</param>
            /// <param name="mask">The mask for payload. This can be null, in this case, no mask is used.</param>
            public PayloadStream(Stream stream, int payloadLength, byte[] mask)
            {
                this.stream = stream;
                this.payloadLength = payloadLength;
                this.mask = mask;
            }

            /// <summary>
            /// Returns -1 once the payload is used up, without touching the underlying stream, so
            /// the next frame's bytes are not consumed.
            /// </summary>
            public override int ReadByte()
            {
                if (currentPosition == payloadLength)
                {
                    return -1;
                }
                int result = stream.ReadByte();
                // End of the underlying stream marks the payload finished, so later calls return
                // -1 or 0 at once.
                if (result < 0)
                {
                    currentPosition = payloadLength;
                    return result;
                }
                if (mask != null)
                {
                    // The mask byte is chosen by position modulo the mask length; with a four-byte
                    // key, for example, the sixth payload byte uses key byte 1.
                    result ^= mask[currentPosition % mask.Length];
                }
                ++currentPosition;
                return result;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                if (currentPosition == payloadLength)
                {
                    return 0;
                }
                buffer.CheckBounds(offset, count);
                // Requests are cut to what remains of the payload: with 10 bytes, position 6 and
                // count 8, only 4 are read.
                if (currentPosition + count > payloadLength)
                {
                    count = payloadLength - currentPosition;
                }
                int totalReadYet = 0;
                // Keeps reading until the whole clamped count has arrived, so a call blocks for
                // the full amount rather than returning a short read.
                while (totalReadYet < count)
                {
                    int read = stream.Read(buffer, offset + totalReadYet, count - totalReadYet);
                    // if EOF is encountered before we read all the data
                    if (read <= 0)
                    {
                        // On early end of stream the call returns 0 and marks the payload
                        // finished, even if earlier passes of the loop already copied some bytes
                        // into buffer.
                        currentPosition = payloadLength;
                        return 0;
                    }

                    totalReadYet += read;
                }

                if (mask != null)
                {
                    int maskLength = mask.Length;
                    for (int i = 0; i < totalReadYet; ++i)
                    {
                        // Unmasking uses currentPosition before it is advanced, so key bytes stay
                        // aligned across calls of any size.
                        buffer[offset + i] ^= mask[(currentPosition + i) % maskLength];
                    }
                }
                currentPosition += totalReadYet;
                return totalReadYet;
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }
            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Flush also throws, since this stream is read-only.
            /// </summary>
            public override void Flush()
            {
                throw new NotSupportedException();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }
        }
    }
}
