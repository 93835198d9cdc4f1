/*
 * Decodes the server's reply to a connection attempt from a stream and models the values it
 * carries. ConnectionResponse.FromStream first reads a one-byte response code through
 * ResponseCodeProtocol. Only on a success code does it go on to read the session id, a fixed
 * 24-byte SessionToken, a big-endian ping period and a big-endian 32-bit sequence value. Verify
 * turns each failure code into the matching exception, while redirect responses are not read from
 * the stream but are built by CreateRedirectResponse from HTTP status details.
 */
using System;
using System.Globalization;
using System.IO;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Connection
{
    readonly struct SessionToken : IEquatable<SessionToken>
    {
        /// <summary>
        /// A token is exactly this many bytes on the wire, and FromStream reads no length prefix
        /// before it.
        /// </summary>
        const int TOKEN_LENGTH = 24;
    
        public static void FromStream(Stream stream, out SessionToken sessionToken)
        {
            var data = new byte[TOKEN_LENGTH];
            // This asks ReadExact for all 24 bytes at once, and the constructor then wraps that
            // same array without copying it.
            stream.ReadExact(data, 0, data.Length);
            sessionToken = new SessionToken(data);
        }

        readonly byte[] data;

        public SessionToken(byte[] data)
        {
            this.data = data;
        }

        /// <summary>
        /// The stored bytes are written as they are, with no length prefix, mirroring FromStream.
        /// </summary>
        public void CopyTo(Stream stream)
        {
            stream.Write(data, 0, data.Length);
        }

        public override string ToString()
        {
            // The bytes are decoded as ASCII, so any byte above 127 comes out as '?'.
            return System.Text.Encoding.ASCII.GetString(data);
        }

        public override bool Equals(object obj)
        {
            return obj is SessionToken token && Equals(token);
        }

        public override int GetHashCode()
        {
            return data.GetHashCode();
        }

        public static bool operator ==(SessionToken left, SessionToken right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SessionToken left, SessionToken right)
        {
            return !left.Equals(right);
        }

        public bool Equals(SessionToken other)
        {
            return data == other.data;
        }
    }

    /// <summary>
    /// Like ConnectionRequest, this is a readonly ref struct that cannot outlive the stack frame
    /// that builds it, and its values are fixed at construction.
    /// </summary>
    readonly ref struct ReconnectionRequest
    {
        public SessionToken SessionToken { get; }
        public int AvailableClientSequence { get; }
        public int LastServerSequence { get; }

        public ReconnectionRequest(SessionToken sessionToken, int availableClientSequence, int lastServerSequence)
        {
            this.SessionToken = sessionToken;
            AvailableClientSequence = availableClientSequence;
            LastServerSequence = lastServerSequence;
        }
    }

    static class ResponseCodeProtocol
    {
        const string INVALID_RESPONSE_ERROR_MESSAGE = "Invalid response code {0}";

        const string DOWNGRADE_ERROR_MESSAGE = "Server does not support the requested protocol level";
        const string LICENSE_ERROR_MESSAGE = "Connection rejected due to license limit";
        const string RECONNECTION_ERROR_MESSAGE = "Reconnection not supported by connector";
        const string CONNECTION_ERROR_MESSAGE = "Connection failed - protocol error";
        const string AUTHENTICATION_ERROR_MESSAGE = "Authentication failed";
        const string UNKNOWN_SESSION_ERROR_MESSAGE = "Reconnection failed - the session is unknown";
        const string MESSAGE_LOSS_ERROR_MESSAGE = "Reconnection failed due to message loss";
        const string REJECTED_SERVER_INITIALISING_MESSAGE = "Connection rejected because the server is not ready";

        public static ResponseCode FromStream(Stream stream)
        {
            // Only the listed codes are accepted. Any other byte, including the value of
            // ResponseCode.REDIRECTED, throws InvalidDataException naming that byte; redirect
            // responses come from CreateRedirectResponse instead.
            byte code = stream.ReadExactByte();
            switch (code)
            {
                case (byte)ResponseCode.OK:
                case (byte)ResponseCode.DOWNGRADE:
                case (byte)ResponseCode.LICENSE_EXCEEDED:
                case (byte)ResponseCode.RECONNECTED:
                case (byte)ResponseCode.RECONNECTED_WITH_MESSAGE_LOSS:
                case (byte)ResponseCode.REJECTED_SERVER_INITIALISING:
                case (byte)ResponseCode.RECONNECTION_UNSUPPORTED:
                case (byte)ResponseCode.CONNECTION_PROTOCOL_ERROR:
                case (byte)ResponseCode.AUTHENTICATION_FAILED:
                case (byte)ResponseCode.UNKNOWN_SESSION:
                case (byte)ResponseCode.RECONNECTION_FAILED_MESSAGE_LOSS:
                    return (ResponseCode)code;
                default:
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, INVALID_RESPONSE_ERROR_MESSAGE, code));
            }
        }

        /// <summary>
        /// Only OK, RECONNECTED and RECONNECTED_WITH_MESSAGE_LOSS count as success, and these are
        /// the codes after which FromStream reads the session details.
        /// </summary>
        public static bool IsSuccess(this ResponseCode code)
        {
            switch (code)
            {
                case ResponseCode.OK:
                case ResponseCode.RECONNECTED:
                case ResponseCode.RECONNECTED_WITH_MESSAGE_LOSS:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A code without a case, such as OK, either reconnected code or REDIRECTED, returns
        /// normally. Authentication failure raises AuthenticationException, a server still
        /// initialising raises ServerInitializingException, and each other listed failure raises
        /// FatalConnectionException.
        /// </summary>
        public static void Verify(this ResponseCode code)
        {
            switch (code)
            {
                case ResponseCode.DOWNGRADE:
                    throw new FatalConnectionException(DOWNGRADE_ERROR_MESSAGE);
                case ResponseCode.LICENSE_EXCEEDED:
                    throw new FatalConnectionException(LICENSE_ERROR_MESSAGE);
                case ResponseCode.RECONNECTION_UNSUPPORTED:
                    throw new FatalConnectionException(RECONNECTION_ERROR_MESSAGE);
                case ResponseCode.CONNECTION_PROTOCOL_ERROR:
                    throw new FatalConnectionException(CONNECTION_ERROR_MESSAGE);
                case ResponseCode.AUTHENTICATION_FAILED:
                    throw new AuthenticationException(AUTHENTICATION_ERROR_MESSAGE);
                case ResponseCode.UNKNOWN_SESSION:
                    throw new FatalConnectionException(UNKNOWN_SESSION_ERROR_MESSAGE);
                case ResponseCode.RECONNECTION_FAILED_MESSAGE_LOSS:
                    throw new FatalConnectionException(MESSAGE_LOSS_ERROR_MESSAGE);
                case ResponseCode.REJECTED_SERVER_INITIALISING:
                    throw new ServerInitializingException(REJECTED_SERVER_INITIALISING_MESSAGE);
            }
        }
    }

    readonly struct ConnectionResponse
    {
        public static void FromStream(Stream stream, out ConnectionResponse response)
        {
            var code = ResponseCodeProtocol.FromStream(stream);
            if (code.IsSuccess())
            {
                var sessionId = Session.SessionId.FromStream(stream);
                SessionToken.FromStream(stream, out var sessionToken);
                // One 8-byte buffer is shared: it first takes the ping period, and later its first
                // four bytes take the sequence value.
                var buffer = new byte[sizeof(long)];
                stream.ReadExact(buffer, 0, buffer.Length);
                // This is a big-endian decode, so bytes 00 00 00 00 00 00 13 88 give a ping period
                // of 5000.
                var pingTime = FlexibleBitConverter.ToInt64(buffer, 0, ByteOrder.MostSignificantByte);
                
                // Recovery buffer response
                if (code == ResponseCode.RECONNECTED) // Check sequence number
                {
                    // Only a plain RECONNECTED keeps the trailing 4-byte value, as the recovery
                    // sequence.
                    stream.ReadExact(buffer, 0, 4);
                    var recoverSequence = FlexibleBitConverter.ToInt32(buffer, 0, ByteOrder.MostSignificantByte);
                    response = new ConnectionResponse(code, sessionId, sessionToken, pingTime, recoverSequence);
                }
                else
                {
                    // Bytes available but not used
                    response = new ConnectionResponse(code, sessionId, sessionToken, pingTime, 0);
                    // The 4 bytes are still consumed for OK and RECONNECTED_WITH_MESSAGE_LOSS, so
                    // the stream is left just past the response; without this read, whatever reads
                    // the stream next would start on these bytes.
                    stream.ReadExact(buffer, 0, 4);
                }
            }
            else
            {
                // After a failure code no further bytes are read here, and the response gets a
                // null session id, a default token, a ping period of -1 and sequence 0.
                response = new ConnectionResponse(code, null, default, -1, 0);
            }
        }

        public static ConnectionResponse CreateRedirectResponse(int statusCode, string statusLine, string location)
        {
            return new ConnectionResponse(statusCode, statusLine, location);
        }

        public ConnectionResponse(ResponseCode responseCode, IInternalSessionId sessionIdentifier, SessionToken sessionToken, long systemPingPeriod, int recoverySequence)
        {
            ResponseCode = responseCode;
            SessionIdentifier = sessionIdentifier;
            SessionToken = sessionToken;
            SystemPingPeriod = systemPingPeriod;
            RecoverySequence = recoverySequence;
            // Responses that are not redirects leave the redirect fields at 0 and null.
            RedirectStatusCode = 0;
            RedirectStatusLine = null;
            RedirectLocation = null;
        }

        /// <summary>
        /// This chains to the public constructor with REDIRECTED, a null session, a default token,
        /// ping -1 and sequence 0, then fills in the HTTP status and location that
        /// RedirectContext.Redirect checks.
        /// </summary>
        ConnectionResponse(int statusCode, string statusLine, string location)
            : this(ResponseCode.REDIRECTED, null, default, -1, 0)
        {
            RedirectStatusCode = statusCode;
            RedirectStatusLine = statusLine;
            RedirectLocation = location;
        }

        public ResponseCode ResponseCode { get; }
        public IInternalSessionId SessionIdentifier { get; }
        public SessionToken SessionToken { get; }
        public long SystemPingPeriod { get; }
        public int RecoverySequence { get; }
        public int RedirectStatusCode { get; }
        public string RedirectStatusLine { get; }
        public string RedirectLocation { get; }
    }
}
