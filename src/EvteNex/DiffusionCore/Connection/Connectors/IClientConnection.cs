using System;
using System.Threading;
using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Messaging;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.DiffusionCore.Connection.Connectors
{
	/// <summary>
	/// The client end of a connection to the server: it opens and reopens the connection, sends
	/// messages and hands the messages it receives to the events set on it.
	/// </summary>
	internal interface IClientConnection : IDisposable
	{
		/// <summary>
		/// Gets the response to the last connection or reconnection request.
		/// </summary>
		ConnectionResponse LastResponse { get; }

		/// <summary>
		/// Gets the client identifier, for logging.
		/// </summary>
		string ClientId { get; }

		/// <summary>
		/// Sets the actions called for received messages, for an abort from the server and for
		/// errors. Null actions detach them.
		/// </summary>
		/// <param name="onMessage">The action to call when messages are received.</param>
		/// <param name="onAbort">The action to call when an abort message is received.</param>
		/// <param name="onError">
		/// The action to call on an error, with whether the session may reconnect.
		/// </param>
		void SetEvents(Action<IMessage> onMessage, Action onAbort, Action<Exception, bool> onError);

		/// <summary>
		/// Connects to the server.
		/// </summary>
		void Connect();

		/// <summary>
		/// Reconnects to the server.
		/// </summary>
		/// <param name="onSuccess">Called when the connection has been established again.</param>
		void Reconnect(Action onSuccess);

		/// <summary>
		/// Sends a message to the server.
		/// </summary>
		/// <param name="message">The message.</param>
		void Send(IMessage message);

		/// <summary>
		/// Handles one message received in a buffer, starting at its type byte.
		/// </summary>
		/// <param name="buffer">The buffer holding the message.</param>
		/// <param name="cancellationToken">Used to abort processing.</param>
		void HandleBufferMessage(ByteBuffer buffer, CancellationToken cancellationToken);

		/// <summary>
		/// Notifies the connection that no activity was seen within the allowed time.
		/// </summary>
		void NotifyTimeout();

		/// <summary>
		/// Closes the connection gracefully with the server.
		/// </summary>
		void Close();
	}
}
