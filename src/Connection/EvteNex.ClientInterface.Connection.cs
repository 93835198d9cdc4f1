namespace EvteNex.ClientInterface.Connection
{
	/// <summary>
	/// Single-byte delimiters used in protocol 4 message framing.
	/// </summary>
	static class Protocol4Constants
	{
		public static readonly byte P4_MESSAGE_SEPARATOR = 0x00;
		public static readonly byte P4_RECORD_DELIMITER = 0x01;
		public static readonly byte P4_FIELD_DELIMITER = 0x02;
	}

	/// <summary>
	/// The first two bytes of a connection response, checked by ConnectionResponseDeserializer.
	/// </summary>
	static class ProtocolConstants
	{
		/// <summary>
		/// Protocol byte.
		/// 
		/// Always 0x23 (35) 
		/// </summary>
		public static readonly byte PROTOCOL_BYTE = 0x23;

		/// <summary>
		/// Protocol version
		/// </summary>
		public static readonly byte PROTOCOL_VERSION = 0x10;
	}
}
