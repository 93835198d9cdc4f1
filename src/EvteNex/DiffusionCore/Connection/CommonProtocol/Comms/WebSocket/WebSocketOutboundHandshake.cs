/*
 * Runs the client side of a WebSocket upgrade and then reads the first connection response frame.
 * Connect and Reconnect each build an HTTP GET in a fresh buffer: CreateRequestBuffer writes the
 * request line and fixed headers, then each method adds its own headers. SendRequest sends the
 * request, and ProcessResponse receives the caller's initial buffer. That buffer is the state
 * shared by the read phase: ReadHttpHeaders fills and parses it, and ReadConnectionResponse
 * continues in the same buffer, so frame bytes that arrived together with the headers are kept.
 * Socket read and parse failures become ConnectionException or ConnectionTimeoutException.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using NLog;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.ClientInterface;
using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Connection.Request;
using EvteNex.ClientInterface.Connection.Response;
using EvteNex.ClientInterface.Extensions;
using EvteNex.DiffusionCore.Connection.CommonProtocol.Comms.Connection.Response;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialization;
using EvteNex.DiffusionCore.Connection.Connectors.ExternalClient;
using EvteNex.DiffusionCore.Connection.Sockets;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Comms.WebSocket
{
    /// <summary>
    /// WebSocket implementation that executes a standard connection handshake.
    /// </summary>
    sealed class WebSocketOutboundHandshake : IOutboundHandshake
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Frame decoder around the connection response decoder; the frame layer rejects payloads
        /// larger than the maxMessageSize passed to the constructor.
        /// </summary>
        private readonly IByteBufferDeserializer<ConnectionResponse> RESPONSE_DESERIALIZER;
        private readonly Uri uri;
        /// <summary>
        /// Sent as the key header, and also the input to ExpectedResponseKey, so the value sent and
        /// the value checked come from this one field.
        /// </summary>
        private readonly String requestKey;

        public WebSocketOutboundHandshake(Uri uri, int maxMessageSize)
        {
            RESPONSE_DESERIALIZER = new WebSocketResponseDeserializer(
                new ConnectionResponseDeserializer(), maxMessageSize);
            this.uri = uri;

            // Random bytes for the connection.
            var nonce = new byte[16];
            // 16 random bytes Base64-encode to 24 characters, the last two being '=' padding.
            using (var lvRandom = RandomNumberGenerator.Create())
            {
                lvRandom.GetBytes(nonce);
            }
            requestKey = Convert.ToBase64String(nonce);
        }

        /// <summary>
        /// Explicit interface members only forward to the public methods, passing the request on by
        /// readonly reference.
        /// </summary>
        ConnectionResult IOutboundHandshake.Connect(IClientSocket channel, in ConnectionRequest request, ByteBuffer initialBuffer)
        {
            return Connect(channel, request, initialBuffer);
        }

        ConnectionResult IOutboundHandshake.Reconnect(IClientSocket channel, in ReconnectionRequest request, ByteBuffer initialBuffer)
        {
            return Reconnect(channel, request, initialBuffer);
        }

        /// <summary>
        /// Loops until the frame deserializer gives any result other than insufficient data,
        /// reading more from the socket between attempts. Any such result, including a discarded
        /// control frame, ends the loop and returns its value. lastPosition is captured once, so
        /// every retry reparses from the same starting point.
        /// </summary>
        private static ConnectionResponse ReadConnectionResponse(IClientSocket channel, ByteBuffer buffer, IByteBufferDeserializer<ConnectionResponse> responseDeserializer)
        {
            var lastPosition = buffer.Position;

            while (true)
            {
                if (buffer.HasRemaining)
                {
                    try
                    {
                        var lvDeserialized = responseDeserializer.Read(buffer);
                        if (lvDeserialized.Result != DeserializationResult.INSUFFICIENT_DATA)
                        {
                            var response = lvDeserialized.Value;
                            LOG.Debug("Connection response received.");
                            return response;
                        }
                    }
                    catch (DeserializationException)
                    {
                        // Failed to read response
                        throw new ConnectionException("Failed to read response.");
                    }
                }
                var bytes = new byte[buffer.Capacity];
                // Appends after the data already held: the position moves to the old limit and the
                // limit opens to capacity. After a successful read, the limit is pulled back to
                // the end of the new bytes and the position is rewound to lastPosition.
                buffer.Position = buffer.Limit;
                buffer.Limit = buffer.Capacity;
                ReadResult lvReadResult = null;

                try
                {
                    lvReadResult = channel.Read(bytes);
                    if (!lvReadResult.IsEof && lvReadResult.BytesRead > 0)
                    {
                        buffer.Put(bytes, 0, lvReadResult.BytesRead);
                        buffer.Limit = buffer.Position;
                        buffer.Position = lastPosition;
                    }
                }
                catch (SocketException exception)
                {
                    // Only a socket timeout becomes ConnectionTimeoutException; other socket
                    // errors and any other exception become ConnectionException.
                    if (exception.SocketErrorCode != SocketError.TimedOut)
                    {
                        throw new ConnectionException("Unable to read from socket", exception);
                    }
                    throw new ConnectionTimeoutException("Connection timed out.", exception);
                }
                catch (Exception exception)
                {
                    throw new ConnectionException("Unable to read from socket", exception);
                }

                // Checked outside the try so these exceptions are not rewrapped by the catch-all
                // handler. EOF fails the read, and a zero-byte read is treated as a timeout.
                if (lvReadResult.IsEof)
                {
                    throw new ConnectionException("EOF before response read");
                }

                if (lvReadResult.BytesRead == 0)
                {
                    throw new ConnectionTimeoutException("Connection timed out.");
                }
            }
        }

        /// <summary>
        /// Flips the caller's buffer into reading state, so it is expected with its position at the
        /// end of the bytes already received. Each pass reparses the buffer from its start until
        /// HttpHeaders.ParseBuffer returns non-null, which the loop takes as a complete header
        /// block.
        /// </summary>
        private static HttpHeaders ReadHttpHeaders(IClientSocket channel, ByteBuffer buffer)
        {
            buffer.Flip();
            // Socket reads here come in chunks of at most 1024 bytes.
            var response = new byte[1024];
            while (true)
            {
                HttpHeaders lvHeaders;
                try
                {
                    lvHeaders = HttpHeaders.ParseBuffer(buffer);
                }
                catch (HttpParseException exception)
                {
                    throw new ConnectionException("Malformed HTTP response.", exception);
                }

                if (lvHeaders != null)
                {
                    return lvHeaders;
                }

                // Read from the socket if we can.
                ReadResult lvReadResult;
                try
                {
                    lvReadResult = channel.Read(response);
                }
                catch (Exception exception)
                {
                    throw new ConnectionException("Unable to read HTTP response headers.", exception);
                }
                // EOF before the headers are complete is an error; a zero-byte read is treated as
                // a timeout.
                if (lvReadResult.IsEof)
                {
                    throw new ConnectionException("Unable to read HTTP response headers.");
                }

                if (lvReadResult.BytesRead == 0)
                {
                    throw new ConnectionTimeoutException("Connection timed out.");
                }

                // Appends the chunk after the bytes already held; Flip then exposes the whole
                // accumulated data from the start for the next parse.
                buffer.Position = buffer.Limit;
                buffer.Limit = buffer.Capacity;
                buffer.Put(response, 0, lvReadResult.BytesRead);
                buffer.Flip();
            }
        }

        /// <summary>
        /// After the fixed headers, writes in order: version, type and capabilities, the
        /// percent-encoded user name, the password only when credentials are not NONE, proposed
        /// properties under "sp" only when any exist, and the reconnection timeout under "r".
        /// </summary>
        public ConnectionResult Connect(IClientSocket channel, in ConnectionRequest request, ByteBuffer initialBuffer)
        {
            var lvRequestBuffer = CreateRequestBuffer();
            EncodeConnectionInfo(lvRequestBuffer, request.Capabilities);

            PercentEncodeHeader(lvRequestBuffer, HttpConstants.USERNAME_HEADER, request.Principal);
            if (request.Credentials.Type != Client.Types.CredentialsType.NONE)
            {
                EncodeHeader(lvRequestBuffer, HttpConstants.PASSWORD_HEADER, Protocol4CredentialsTunnel.EncodeAsString(request.Credentials));
            }

            if (request.ProposedProperties.Count > 0)
            {
                PercentEncodeHeader(lvRequestBuffer, "sp", PropertiesToString(request.ProposedProperties));
            }

            EncodeHeader(lvRequestBuffer, "r", request.ReconnectionTimeout.ToString());

            SendRequest(channel, lvRequestBuffer);

            return ProcessResponse(channel, initialBuffer);
        }

        /// <summary>
        /// Written after the connection info: the token's bytes under the session ID header, then
        /// AvailableClientSequence as "cs" and LastServerSequence as "ss".
        /// </summary>
        public ConnectionResult Reconnect(IClientSocket channel, in ReconnectionRequest request, ByteBuffer initialBuffer)
        {
            var lvRequestBuffer = CreateRequestBuffer();
            EncodeConnectionInfo(lvRequestBuffer, request.Capabilities);

            // Write the session ID header.
            var sessionIdHeaderBytes = Encoding.ASCII.GetBytes(HttpConstants.SESSION_ID_HEADER);
            lvRequestBuffer.Put(sessionIdHeaderBytes, 0, sessionIdHeaderBytes.Length);
            lvRequestBuffer.Put((byte)(':'));
            // Token bytes go in as they are, with no encoding and no length, between the colon and
            // the CRLF.
            request.Token.Put(lvRequestBuffer);
            lvRequestBuffer.Put(HttpConstants.CRLF, 0, HttpConstants.CRLF.Length);

            EncodeHeader(lvRequestBuffer, "cs", request.AvailableClientSequence.ToString());
            EncodeHeader(lvRequestBuffer, "ss", request.LastServerSequence.ToString());

            SendRequest(channel, lvRequestBuffer);

            return ProcessResponse(channel, initialBuffer);
        }

        /// <summary>
        /// Builds the request line "GET &lt;path&gt; &lt;version&gt;" and the upgrade, connection,
        /// host, WebSocket version, origin and key headers, each ended by CRLF. The header block is
        /// left open for callers to add headers; SendRequest closes it.
        /// </summary>
        private ByteBuffer CreateRequestBuffer()
        {
            var buffer = new ByteBuffer(1024, true);
            buffer.PutUtf8("GET ");
            buffer.PutUtf8(uri.AbsolutePath);
            buffer.Put((byte)' ');
            buffer.PutUtf8(HttpConstants.HTTP_VERSION);
            buffer.Put(HttpConstants.CRLF, 0, HttpConstants.CRLF.Length);
            buffer.Put(WebSocketConstants.UPGRADE_BYTES, 0, WebSocketConstants.UPGRADE_BYTES.Length);
            buffer.Put(HttpConstants.CRLF, 0, HttpConstants.CRLF.Length);
            buffer.Put(WebSocketConstants.CONNECTION_BYTES, 0, WebSocketConstants.CONNECTION_BYTES.Length);
            buffer.Put(HttpConstants.CRLF, 0, HttpConstants.CRLF.Length);
            // The port is always written, so the header has the form host:port even for a default
            // port.
            buffer.PutUtf8("Host: " + Uri.EscapeDataString(uri.Host) + ":" + uri.Port);
            buffer.Put(HttpConstants.CRLF, 0, HttpConstants.CRLF.Length);
            buffer.Put(WebSocketConstants.SEC_WEBSOCKET_VERSION_HEADER_BYTES, 0, WebSocketConstants.SEC_WEBSOCKET_VERSION_HEADER_BYTES.Length);
            buffer.Put(HttpConstants.CRLF, 0, HttpConstants.CRLF.Length);
            buffer.Put(WebSocketConstants.ORIGIN_BYTES, 0, WebSocketConstants.ORIGIN_BYTES.Length);
            buffer.PutUtf8("http://" + Uri.EscapeUriString(uri.Host) + ":" + uri.Port);
            buffer.Put(HttpConstants.CRLF, 0, HttpConstants.CRLF.Length);

            buffer.Put(WebSocketConstants.SEC_WEBSOCKET_KEY_BYTES, 0, WebSocketConstants.SEC_WEBSOCKET_KEY_BYTES.Length);
            buffer.PutUtf8(requestKey);
            buffer.Put(HttpConstants.CRLF, 0, HttpConstants.CRLF.Length);
            return buffer;
        }

        /// <summary>
        /// The extra CRLF makes the empty line that ends the HTTP header block, so it must be the
        /// last write. Flip then makes the request readable for Write.
        /// </summary>
        private void SendRequest(IClientSocket channel, ByteBuffer buffer)
        {
            buffer.Put(HttpConstants.CRLF, 0, HttpConstants.CRLF.Length);

            buffer.Flip();
            channel.Write(buffer);
        }

        /// <summary>
        /// Capabilities are sent as the decimal value of their byte; for example, a flags value of
        /// 3 becomes "3".
        /// </summary>
        private static void EncodeConnectionInfo(ByteBuffer buffer, ConnectionCapabilities capabilities)
        {
            EncodeHeader(buffer, HttpConstants.VERSION_HEADER, ProtocolConstants.PROTOCOL_VERSION.ToString());
            EncodeHeader(buffer, HttpConstants.TYPE_HEADER, "WN");
            EncodeHeader(buffer, HttpConstants.CAPABILITIES_HEADER, ((byte) capabilities).ToString());
        }

        /// <summary>
        /// Writes key, a colon with no space, the value and then CRLF, all in ASCII; for example,
        /// key "cs" and value "7" give "cs:7". ASCII encoding replaces non-ASCII characters with
        /// '?', so free-form text goes through PercentEncodeHeader.
        /// </summary>
        private static void EncodeHeader(ByteBuffer buffer, string key, string value)
        {
            var keyBytes = Encoding.ASCII.GetBytes(key);
            buffer.Put(keyBytes, 0, keyBytes.Length);
            buffer.Put((byte)':');
            var valueBytes = Encoding.ASCII.GetBytes(value);
            buffer.Put(valueBytes, 0, valueBytes.Length);
            buffer.Put(HttpConstants.CRLF, 0, HttpConstants.CRLF.Length);
        }

        private static void PercentEncodeHeader(ByteBuffer buffer, string key, string value)
        {
            EncodeHeader(buffer, key, Uri.EscapeDataString(value));
        }

        /// <summary>
        /// Builds a JSON-style object with escaped keys and values. The flag starts false and is
        /// set after the first entry, so commas appear only between entries: {a:1, b:2} gives
        /// {"a":"1","b":"2"}, and an empty dictionary gives {}.
        /// </summary>
        private static string PropertiesToString(IReadOnlyDictionary<string, string> properties)
        {
            var builder = new StringBuilder();
            builder.Append('{');

            var first = false;
            foreach (var key in properties)
            {
                if (first)
                {
                    builder.Append(',');
                }
                else
                {
                    first = true;
                }
                builder.Append('\"').Append(StringExtensions.Escape(key.Key)).Append("\":\"").Append(StringExtensions.Escape(key.Value)).Append('\"');
            }

            builder.Append('}');
            return builder.ToString();
        }

        /// <summary>
        /// The accept value the server must return is the SHA-1 of the request key followed by the
        /// fixed WebSocket GUID, Base64-encoded.
        /// </summary>
        private string ExpectedResponseKey()
        {
            var lvHash = WebSocketConstants.HTTP_SHA1.Value;

            var concat = requestKey + Encoding.ASCII.GetString(WebSocketConstants.WEBSOCKET_GUID);
            lvHash.ComputeHash(Encoding.ASCII.GetBytes(concat));
            return Convert.ToBase64String(lvHash.Hash);
        }

        /// <summary>
        /// Checks in order: the exact status line, then the accept header against
        /// ExpectedResponseKey. Only then does it decode the connection response frame from the
        /// bytes left in the same buffer after the headers. The response code is checked before a
        /// result is built.
        /// </summary>
        private ConnectionResult ProcessResponse(IClientSocket channel, ByteBuffer initialBuffer)
        {
            var httpHeaders = ReadHttpHeaders(channel, initialBuffer);
            var lvStatusLine = httpHeaders.GetStatusLine();
            if (!lvStatusLine.Equals(WebSocketConstants.WEB_SOCKET_HTTP_RESPONSE_V10))
            {
                throw new ConnectionException(string.Format("Response is not {0} - {1}", WebSocketConstants.WEB_SOCKET_HTTP_RESPONSE_V10, lvStatusLine));
            }

            var lvSecurityKeyReceived = httpHeaders.Find(WebSocketConstants.WEBSOCKET_ACCEPT);
            if (!ExpectedResponseKey().Equals(lvSecurityKeyReceived))
            {
                throw new ConnectionException("Invalid websocket security key: " + lvSecurityKeyReceived);
            }

            var lvResponse = ReadConnectionResponse(channel, initialBuffer, RESPONSE_DESERIALIZER);
            lvResponse.Code.CheckSuccess();
            return new ConnectionResult(lvResponse);
        }
    }
}
