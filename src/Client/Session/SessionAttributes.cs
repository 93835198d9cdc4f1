namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>
	/// Contains the default values for Diffusion™ session configuration.
	/// </summary>
	public static class SessionAttributes
	{
		/// <summary>
		/// The default value of the connection timeout.
		/// </summary>
		public static readonly int DEFAULT_CONNECTION_TIMEOUT = 2000;

		/// <summary>
		/// The default value of the write timeout.
		/// </summary>
		public static readonly int DEFAULT_WRITE_TIMEOUT = 2000;

		/// <summary>
		/// The default maximum message size in bytes.
		/// </summary>
		public static readonly int DEFAULT_MAXIMUM_MESSAGE_SIZE = int.MaxValue;

		/// <summary>
		/// The minimum value of the maximum message size.
		/// </summary>
		/// <remarks>
		/// This value should be a reasonable upper bound on the size of a control message.
		/// </remarks>
		public static readonly int MAXIMUM_MESSAGE_SIZE_MIN = 1024;

		/// <summary>
		/// The default number of milliseconds the session will spend reconnecting before closing.
		/// </summary>
		public static readonly int DEFAULT_RECONNECTION_TIMEOUT = 60000; // 60 seconds.

		/// <summary>
		/// The default buffer size for received data.
		/// </summary>
		public static readonly int DEFAULT_INPUT_BUFFER_SIZE = 1024 * 1024; // 1 MB.

		/// <summary>
		/// The default buffer size for data awaiting transmission.
		/// </summary>
		public static readonly int DEFAULT_OUTPUT_BUFFER_SIZE = 1024 * 1024; // 1 MB.

		/// <summary>
		/// The default buffer size for data which will be resent during session recovery.
		/// </summary>
		public static readonly int DEFAULT_RECOVERY_BUFFER_SIZE = 128;

		/// <summary>
		/// The maximum size of the send queue.
		/// </summary>
		public static readonly int DEFAULT_MAXIMUM_QUEUE_SIZE = 1000;

		/// <summary>
		/// The default path for the diffusion request (URI).
		/// </summary>
		public static readonly string DEFAULT_REQUEST_PATH = "/diffusion";
	}
}
