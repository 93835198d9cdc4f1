using System;
using System.Net;
using System.Net.Security;
using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Network;

namespace EvteNex.DiffusionCore.Connection
{
	/// <summary>
	/// The server to connect to and the settings of the connection to it.
	/// </summary>
	internal sealed class ServerDetails
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="url">The URL of the server.</param>
		/// <param name="inputBufferSize">The size of the input connection buffer.</param>
		/// <param name="outputBufferSize">The size of the output connection buffer.</param>
		public ServerDetails(string url, int inputBufferSize, int outputBufferSize)
		{
			// A malformed URL fails here, before any connection is attempted.
			Url = new Uri(url);
			InputBufferSize = inputBufferSize;
			OutputBufferSize = outputBufferSize;
		}

		/// <summary>
		/// The URL of the server.
		/// </summary>
		public Uri Url { get; }

		/// <summary>
		/// The size of the input connection buffer, in bytes.
		/// </summary>
		public int InputBufferSize { get; }

		/// <summary>
		/// The size of the output connection buffer, in bytes.
		/// </summary>
		public int OutputBufferSize { get; }

		/// <summary>
		/// The network settings for the server: host, port, local end point, buffer sizes and
		/// whether the transport is secure.
		/// </summary>
		/// <remarks>
		/// Built on each read from the current values, so a local end point set after construction
		/// is included. The buffer sizes are checked against
		/// <see cref="Settings.MINIMUM_BUFFER_SIZE_IN_BYTES"/>.
		/// </remarks>
		public Settings Settings => new Settings(
			Url.Host,
			Url.Port,
			LocalEndPoint,
			InputBufferSize,
			OutputBufferSize,
			Url.Scheme == "wss");

		/// <summary>
		/// The connection timeout, in milliseconds.
		/// </summary>
		public int ConnectionTimeout { get; set; }

		/// <summary>
		/// The local end point to bind the client end of the connection to, or null to let the
		/// system choose.
		/// </summary>
		public IPEndPoint LocalEndPoint { get; set; }

		/// <summary>
		/// The write timeout, in milliseconds.
		/// </summary>
		public long WriteTimeout { get; set; }

		/// <summary>
		/// The maximum size of a received message, in bytes.
		/// </summary>
		public int MaximumMessageSize { get; set; }

		/// <summary>
		/// The callback that validates the server's certificate, or null for the default check.
		/// </summary>
		public RemoteCertificateValidationCallback RemoteCertificateValidationCallback { get; set; }

		/// <summary>
		/// The maximum number of messages waiting to be sent.
		/// </summary>
		public int OutboundQueueSize { get; set; }

		/// <summary>
		/// The number of sent messages kept for recovery after a reconnection.
		/// </summary>
		public int RecoveryBufferSize { get; set; }

		/// <summary>
		/// The HTTP proxy to connect through, or null to connect directly.
		/// </summary>
		public HttpProxyAttributes ProxyAttributes { get; set; }
	}
}
