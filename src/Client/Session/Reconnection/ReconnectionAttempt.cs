using System;
using EvteNex.DiffusionCore.Connection.Connectors;

namespace EvteNex.ClientInterface.Client.Session.Reconnection
{
	/// <summary>
	/// Implements the reconnection process.
	/// </summary>
	internal sealed class ReconnectionAttempt
		: IReconnectionAttempt
	{
		private readonly IClientConnection connectionInstance;

		private readonly Action onSuccess;

		/// <summary>
		/// Initializes a new instance of the <see cref="ReconnectionAttempt" /> class.
		/// </summary>
		/// <param name="connection">
		/// The connection.
		/// </param>
		/// <param name="onSuccess">
		/// The on success.
		/// </param>
		public ReconnectionAttempt(
			IClientConnection connection,
			Action onSuccess )
		{
			this.connectionInstance = connection ?? throw new ArgumentNullException( nameof( connection ) );
			// Unlike the connection, onSuccess is not checked for null.
			this.onSuccess = onSuccess;
		}

		/// <inheritdoc />
		public void Start()
		{
			this.connectionInstance.Reconnect( this.onSuccess );
		}

		/// <inheritdoc />
		public void Abort()
		{
			throw new InvalidOperationException( "The reconnection attempt has been aborted." );
		}
	}
}
