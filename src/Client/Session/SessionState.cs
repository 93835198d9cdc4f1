namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>
	/// The SessionState class represents the possible states a session can be in.
	/// </summary>
	public sealed class SessionState
	{
		/// <summary>
		/// The name is used only by ToString. Instances are compared by reference, because Equals
		/// is not overridden.
		/// </summary>
		readonly string name;

		/// <summary>
		/// Gets a value indicating whether session was connected state.
		/// </summary>
		public bool Connected { get; }

		/// <summary>
		/// Gets a value indicating whether session was recovering state.
		/// </summary>
		public bool Recovering { get; }

		/// <summary>
		/// Gets a value indicating whether sessions was closed state.
		/// </summary>
		public bool Closed { get; }

		/// <summary>
		/// The constructor is private, so the static fields below are the only states that exist.
		/// The three closed states differ only by name, and Closed is true for each of them.
		/// </summary>
		SessionState( string name,
					  bool isConnected,
					  bool isRecovering,
					  bool isClosed )
		{
			this.Connected = isConnected;
			this.Recovering = isRecovering;
			this.Closed = isClosed;
			this.name = name;
		}

		/// <summary>
		/// Converts this instance to a <see cref="string" />.
		/// </summary>
		/// <returns> This instance as a <see cref="string" />. </returns>
		public override string ToString()
		{
			return "(" + this.name + ")"
					   + " Connected: " + this.Connected
					   + ", Recovering: " + this.Recovering
					   + ", Closed: " + this.Closed;
		}

		/// <summary>
		/// The session is in the process of connecting.
		/// </summary>
		public static readonly SessionState CONNECTING = new SessionState( "CONNECTING", false, false, false );

		/// <summary>
		/// The session is connected and has transitioned into an active state.
		/// </summary>
		public static readonly SessionState CONNECTED_ACTIVE = new SessionState( "CONNECTED_ACTIVE", true, false, false );

		/// <summary>
		/// The session is in the process of recovery and has been transitioned into the
		/// disconnected but recovering state.
		/// </summary>
		public static readonly SessionState RECOVERING_RECONNECT = new SessionState( "RECOVERING_RECONNECT", false, true, false );

		/// <summary>
		/// The session has been closed by the client.
		/// </summary>
		public static readonly SessionState CLOSED_BY_CLIENT = new SessionState( "CLOSED_BY_CLIENT", false, false, true );

		/// <summary>
		/// The session has been closed by the server.
		/// </summary>
		public static readonly SessionState CLOSED_BY_SERVER = new SessionState( "CLOSED_BY_SERVER", false, false, true );

		/// <summary>
		/// The session close has failed.
		/// </summary>
		public static readonly SessionState CLOSE_FAILED = new SessionState( "CLOSE_FAILED", false, false, true );
	}
}
