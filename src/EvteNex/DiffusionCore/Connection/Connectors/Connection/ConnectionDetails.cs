using EvteNex.DiffusionCore.Connection.Interfaces;


namespace EvteNex.DiffusionCore.Connection.Connectors.Connection
{
	/// <summary>
	/// Class to hold the connection details used to connect to Diffusion.
	/// </summary>
	internal sealed class ConnectionDetails : IConnectionDetails
	{
		/// <summary>
		/// Constructor of the connection details class.
		/// </summary>
		/// <param name="credentials">Security Credentials.</param>
		/// <param name="details">Server details.</param>
		public ConnectionDetails(V4Credentials credentials, ServerDetails details)
		{
			// Both values are stored as given and never replaced. The connection rereads
			// ServerDetails on every connect and reconnect, so one instance serves all attempts.
			this.Credentials = credentials;
			this.ServerDetails = details;
		}

		/// <summary>
		/// Security credentials for the connection.
		/// </summary>
		public V4Credentials Credentials { get; }

		/// <summary>
		/// Tells us about the Diffusion server that we are going to connect to.
		/// </summary>
		public ServerDetails ServerDetails { get; }
	}
}
