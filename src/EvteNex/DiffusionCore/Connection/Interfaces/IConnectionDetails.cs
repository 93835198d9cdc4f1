namespace EvteNex.DiffusionCore.Connection.Interfaces
{
	/// <summary>
	/// The details used to connect to the server.
	/// </summary>
	internal interface IConnectionDetails
	{
		/// <summary>
		/// Security credentials for the connection.
		/// </summary>
		V4Credentials Credentials { get; }

		/// <summary>
		/// The server to connect to.
		/// </summary>
		ServerDetails ServerDetails { get; }
	}
}
