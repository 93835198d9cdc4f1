namespace EvteNex.ClientInterface.Connection
{
/// <summary>
/// Extension of step tunnel protocol defining header identifiers specific to
/// C#/NEt. Contains also copies of some contstants defined in protocol package
/// </summary>
    internal static class ProtocolConstantsEx
    {
        /// <summary>
        /// Constant with values used for web socket opcode
        /// </summary>
        internal static class WebSocket
        {

            /// <summary>
            /// Specifies that next 2 bytes contain payload length, not the length itself.
            /// </summary>
            public static readonly byte PAYLOAD_LENGTH_SIZE2 = 126;

            /// <summary>
            /// Specifies that next 8 bytes contains payload length.
            /// </summary>
            public static readonly byte PAYLOAD_LENGTH_SIZE8 = 127;

            /// <summary>
            /// Opcode specifies that payload is binary payload.
            /// </summary>
            public static readonly byte BINARY_FRAME_OPCODE = 0x2;

            /// <summary>
            /// Flag that specifies that this is the last frame.
            /// </summary>
            public static readonly byte FIN_FLAG = 0x80;

            /// <summary>
            /// The prefix to send fragmented messages that contain binary data.
            /// </summary>
            public static readonly byte BINARY_FRAME_PREFIX = (byte)(FIN_FLAG | BINARY_FRAME_OPCODE);
        }
    }
}
