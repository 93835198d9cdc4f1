namespace EvteNex.DiffusionCore.Connection.Connectors.ExternalClient
{
	/// <summary>
	/// WebSocket related string constants.
	/// </summary>
	internal static class WebSocketConstants
	{
		/// <summary>
		/// CLOSE opcode
		/// </summary>
		public const byte CLOSE_OPCODE = 8;
		/// <summary>
		/// PING opcode
		/// </summary>
		public const byte PING_OPCODE = 9;
		/// <summary>
		/// PONG opcode
		/// </summary>
		public const byte PONG_OPCODE = 10;
		/// <summary>
		/// TEXT opcode
		/// </summary>
		public const byte TEXT_FRAME_OPCODE = 1;
		/// <summary>
		/// BINARY opcode
		/// </summary>
		public const byte BINARY_FRAME_OPCODE = 2;

		/// <summary>
		/// Constant holding the FIN flag.
		/// </summary>
		public static readonly byte FIN_FLAG = 0x80;

		/// <summary>
		/// Standard header to send to a client when using web sockets.
		/// </summary>
		public static readonly byte BINARY_FRAME_PREFIX = (byte) (FIN_FLAG | BINARY_FRAME_OPCODE);

		/// <summary>
		/// Constant holding the string "HTTP/1.1 101 Switching Protocols" for efficiency.
		/// </summary>
		public const string WEB_SOCKET_HTTP_RESPONSE_V10 = "HTTP/1.1 101 Switching Protocols";

		/// <summary>
		/// Constant holding the connection type byte.
		/// </summary>
		public const byte CONNECTION_TYPE_BYTE = 0x08;

		/// <summary>
		/// Constant holding the string "Sec-WebSocket-Accept" for efficiency.
		/// </summary>
		public const string WEBSOCKET_ACCEPT = "Sec-WebSocket-Accept";

		/// <summary>
		/// Constant for the web socket guid.
		/// </summary>
		public const string WEBSOCKET_GUID = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

		/// <summary>
		/// Constant for a redirect location header.
		/// </summary>
		public const string REDIRECT_LOCATION = "Location";

		/// <summary>
		/// Tells us whether the mask flag is set.
		/// </summary>
		public const byte HAS_MASK_FLAG = 0x80;

		/// <summary>
		/// Payload length marker indicating an 8 byte extended length.
		/// </summary>
		public const byte PAYLOAD_LENGTH_SIZE_8 = 127;

		/// <summary>
		/// Payload length marker indicating a 2 byte extended length.
		/// </summary>
		public const byte PAYLOAD_LENGTH_SIZE_2 = 126;

		/// <summary>
		/// The size of a mask (always 4 bytes).
		/// </summary>
		public const byte MASK_SIZE = 4;
	}
}
