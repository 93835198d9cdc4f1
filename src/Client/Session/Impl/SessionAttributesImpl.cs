/*
 * Holds one fixed set of session settings that cannot be changed once the constructor has run. The
 * constructor takes the server URL as a separate argument and every other value from an
 * ISessionAttributes source, usually the builder. Integer values are copied. Reference values such
 * as the socket address, proxy authentication and reconnection strategy are copied as references,
 * so those objects are shared with the source.
 */
using System.Net;
using EvteNex.ClientInterface.Client.Session.Proxy;
using EvteNex.ClientInterface.Client.Session.Reconnection;

namespace EvteNex.ClientInterface.Client.Session.Impl
{
	internal class SessionAttributesImpl : ISessionAttributes
	{
		public string ServerUrl { get; private set; }

		public int ConnectionTimeout { get; private set; }

		public int InputBufferSize { get; private set; }

		public int OutputBufferSize { get; private set; }

		public int WriteTimeout { get; private set; }
		
		public int RecoveryBufferSize { get; private set; }

		public int MaximumQueueSize { get; private set; }

		public SocketAddress LocalSocketAddress { get; private set; }

		public int MaximumMessageSize { get; private set; }

		public string HttpProxyHost { get; private set; }

		public int HttpProxyPort { get; private set; }

		public IHttpProxyAuthentication HttpProxyAuth { get; private set; }

		public int ReconnectionTimeout { get; private set; }

		public IReconnectionStrategy ReconnectionStrategy { get; private set; }

		public SessionAttributesImpl(string serverUrl, ISessionAttributes attributes)
		{
			// Taken from the argument rather than attributes.ServerUrl, because the builder's
			// ServerUrl always returns null.
			ServerUrl = serverUrl;
			ConnectionTimeout = attributes.ConnectionTimeout;
			WriteTimeout = attributes.WriteTimeout;
			InputBufferSize = attributes.InputBufferSize;
			OutputBufferSize = attributes.OutputBufferSize;
			MaximumMessageSize = attributes.MaximumMessageSize;
			LocalSocketAddress = attributes.LocalSocketAddress;
			HttpProxyHost = attributes.HttpProxyHost;
			HttpProxyPort = attributes.HttpProxyPort;
			HttpProxyAuth = attributes.HttpProxyAuth;
			ReconnectionTimeout = attributes.ReconnectionTimeout;
			ReconnectionStrategy = attributes.ReconnectionStrategy;
			MaximumQueueSize = attributes.MaximumQueueSize;
			RecoveryBufferSize = attributes.RecoveryBufferSize;
		}
	}
}
