/*
 * Constants for the WebSocket handshake and framing: frame opcodes, header bit masks, handshake
 * header lines as UTF-8 bytes, and a per-thread SHA-1 hasher. The unpacker reads the FIN, mask and
 * length masks and the opcodes when it parses frame headers.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace EvteNex.DiffusionCore.Connection.Connectors.ExternalClient
{
    internal static class WebSocketConstants
    {
        public const byte CLOSE_OPCODE = 0x8;
        public const byte PING_OPCODE = 0x9;
        public const byte PONG_OPCODE = 0xA;
        public const byte TEXT_FRAME_OPCODE = 0x1;
        public const byte BINARY_FRAME_OPCODE = 0x2;
        

        /// <summary>
        /// A hash object keeps internal state while it hashes, so each thread gets its own instance
        /// rather than sharing one.
        /// </summary>
        public static readonly ThreadLocal<SHA1> HTTP_SHA1 = new ThreadLocal<SHA1>(() => new SHA1Managed());
        public static readonly byte[] WEB_SOCKET_HTTP_RESPONSE_V10_BYTES = Encoding.UTF8.GetBytes("HTTP/1.1 101 Switching Protocols");
        public static readonly string WEB_SOCKET_HTTP_RESPONSE_V10 = "HTTP/1.1 101 Switching Protocols";
        public static readonly byte[] UPGRADE_BYTES = Encoding.UTF8.GetBytes("Upgrade: WebSocket");
        public static readonly byte[] CONNECTION_BYTES = Encoding.UTF8.GetBytes("Connection: Upgrade");
        /// <summary>
        /// Fixed value appended to the client's key before SHA-1 hashing to produce the
        /// Sec-WebSocket-Accept reply.
        /// </summary>
        public static readonly byte[] WEBSOCKET_GUID = Encoding.UTF8.GetBytes("258EAFA5-E914-47DA-95CA-C5AB0DC85B11");
        public static readonly string WEBSOCKET_ACCEPT = "Sec-WebSocket-Accept:";
        public static readonly byte[] WEBSOCKET_ACCEPT_BYTES = Encoding.UTF8.GetBytes("Sec-WebSocket-Accept: ");
        public static readonly byte[] ORIGIN_BYTES = Encoding.UTF8.GetBytes("Origin: ");
        public static readonly byte[] SEC_WEBSOCKET_VERSION_HEADER_BYTES = Encoding.UTF8.GetBytes("Sec-Websocket-Version: 13");
        public static readonly byte[] SEC_WEBSOCKET_KEY_BYTES = Encoding.UTF8.GetBytes("Sec-WebSocket-Key: ");
        public static readonly byte TEXT_TYPE_PREFIX = 0x00;
        public static readonly byte BINARY_TYPE_PREFIX = 0x80;
        public static readonly byte TEXT_TYPE_POSTFIX = 0xff;
        /// <summary>
        /// Set in the second header byte when a 4-byte masking key follows the length.
        /// </summary>
        public static readonly byte HAS_MASK_FLAG = 0x80;
        /// <summary>
        /// Also used by the unpacker as the mask for the seven length bits; 127 there means an
        /// 8-byte length follows, and PAYLOAD_LENGTH_SIZE4 has the same value.
        /// </summary>
        public static readonly byte PAYLOAD_LENGTH_SIZE8 = 0x7f;
        public static readonly byte PAYLOAD_LENGTH_SIZE4 = 0x7f;
        /// <summary>
        /// A length field of 126 means a 2-byte length follows.
        /// </summary>
        public static readonly byte PAYLOAD_LENGTH_SIZE2 = 0x7e;
        public static readonly byte MASK_SIZE = 0x04;
        public static readonly byte FIN_FLAG = 0x80;
        /// <summary>
        /// Combine FIN with an opcode into a complete first header byte: 0x81 for text and 0x82 for
        /// binary.
        /// </summary>
        public static readonly byte TEXT_FRAME_PREFIX = (byte) (FIN_FLAG | TEXT_FRAME_OPCODE);
        public static readonly byte BINARY_FRAME_PREFIX = (byte) (FIN_FLAG | BINARY_FRAME_OPCODE);
    }
}
