using System.Net.Sockets;

namespace EvteNex.DiffusionCore.Connection
{
	/// <summary>
	/// The state of a connection when it ended: the socket error, if any, and a description.
	/// </summary>
	internal sealed class DiffusionConnectorState
	{
		/// <summary>
		/// The socket error that ended the connection, or null if it did not end with one.
		/// </summary>
		public SocketError? SocketState { get; set; }

		/// <summary>
		/// A description of why the connection ended.
		/// </summary>
		public string Details { get; set; }
	}
}
