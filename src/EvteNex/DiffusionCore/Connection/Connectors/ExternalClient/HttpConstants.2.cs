/*
 * Shared HTTP strings and bytes: the protocol version, short header names, line-ending bytes and
 * the status line of a successful response.
 */
namespace EvteNex.DiffusionCore.Connection.Connectors.ExternalClient
{
    internal static class HttpConstants
    {
        public static readonly string HTTP_VERSION = "HTTP/1.1";
        public static readonly string METHOD_HEADER = "m";
        public static readonly string TYPE_HEADER = "ty";
        public static readonly string CAPABILITIES_HEADER = "ca";
        public static readonly string VERSION_HEADER = "v";
        public static readonly string USERNAME_HEADER = "username";
        public static readonly string PASSWORD_HEADER = "password";
        public static readonly string TOPIC_HEADER = "t";
        /// <summary>
        /// Client and session ids use the same header name "c".
        /// </summary>
        public static readonly string CLIENT_ID_HEADER = "c";
        public static readonly string SESSION_ID_HEADER = "c";
        /// <summary>
        /// Byte value 8 marks the boundary between messages.
        /// </summary>
        public static readonly byte MESSAGE_SEPARATOR = 8;
        public static readonly byte CR = 13;
        public static readonly byte LF = 10;
        public static readonly byte[] CRLF = new byte[] {CR, LF};
        /// <summary>
        /// Built from HTTP_VERSION, giving "HTTP/1.1 200 OK".
        /// </summary>
        public static readonly string HTTP_200_RESPONSE = HTTP_VERSION + " 200 OK";
    }
}
