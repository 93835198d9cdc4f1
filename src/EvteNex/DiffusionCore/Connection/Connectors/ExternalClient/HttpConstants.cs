namespace EvteNex.DiffusionCore.Connection.Connectors.ExternalClient
{
	/// <summary>
	/// HTTP related string constants.
	/// </summary>
	internal static class HttpConstants
	{
		/// <summary>
		/// Constant holding the string "HTTP/1.1" for efficiency.
		/// </summary>
		public static readonly string HTTP_VERSION = "HTTP/1.1";

		/// <summary>
		/// Constant holding the string "m" for efficiency.
		/// </summary>
		public static readonly string METHOD_HEADER = "m";

		/// <summary>
		/// Constant holding the string "ty" for efficiency.
		/// </summary>
		public static readonly string TYPE_HEADER = "ty";

		/// <summary>
		/// Constant holding the string "ca" for efficiency.
		/// </summary>
		public static readonly string CAPABILITIES_HEADER = "ca";

		/// <summary>
		/// Constant holding the string "v" for efficiency.
		/// </summary>
		public static readonly string VERSION_HEADER = "v";

		/// <summary>
		/// Constant holding the string "username" for efficiency.
		/// </summary>
		public static readonly string USERNAME_HEADER = "username";

		/// <summary>
		/// Constant holding the string "password" for efficiency.
		/// </summary>
		public static readonly string PASSWORD_HEADER = "password";

		/// <summary>
		/// Constant holding the string "t" for efficiency.
		/// </summary>
		public static readonly string TOPIC_HEADER = "t";

		/// <summary>
		/// Constant holding the string "c" for efficiency.
		/// </summary>
		public static readonly string CLIENT_ID_HEADER = "c";

		/// <summary>
		/// Constant holding the string "c" for efficiency.
		/// </summary>
		public static readonly string SESSION_ID_HEADER = "c";

		/// <summary>
		/// Constant for the message separator (BS).
		/// </summary>
		public static readonly byte MESSAGE_SEPARATOR = 0x08;

		/// <summary>
		/// Constant for CR
		/// </summary>
		public static readonly byte CR = 0x0d;
		
		/// <summary>
		/// Constant for LF
		/// </summary>
		public static readonly byte LF = 0x0a;

		/// <summary>
		/// Constant for CR and LF
		/// </summary>
		public static readonly byte[] CRLF = { CR, LF };

		/// <summary>
		/// Constant holding the string "HTTP/1.1 200". for efficiency.
		/// </summary>
		public static readonly string HTTP_200_RESPONSE = HTTP_VERSION + " 200 OK";
	}
}
