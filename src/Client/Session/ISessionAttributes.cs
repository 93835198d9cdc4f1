using System.Net;
using EvteNex.ClientInterface.Client.Session.Proxy;
using EvteNex.ClientInterface.Client.Session.Reconnection;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// Attributes used to connect to the server.
    /// </summary>
    public interface ISessionAttributes
    {
        /// <summary>
        /// Gets the server URL.
        /// </summary>
        string ServerUrl { get; }

        /// <summary>
        /// Gets the retry strategy for initial connection.
        /// </summary>
        RetryStrategy InitialRetryStrategy { get; }

        /// <summary>
        /// Gets the connection timeout in milliseconds.
        /// </summary>
        int ConnectionTimeout { get; }

        /// <summary>
        /// Gets the input buffer size (in bytes).
        /// </summary>
        int InputBufferSize { get; }

        /// <summary>
        /// Gets the output buffer size (in bytes).
        /// </summary>
        int OutputBufferSize { get; }

        /// <summary>
        /// Gets the size of the recovery buffer (in messages).
        /// </summary>
        int RecoveryBufferSize { get; }

        /// <summary>
        /// Gets the maximum size of the send queue (in messages).
        /// </summary>
        int MaximumQueueSize { get; }

        /// <summary>
        /// Gets the write timeout.
        /// </summary>
        int WriteTimeout { get; }

        /// <summary>
        /// Gets the optional IP endpoint from which the connection to the
        /// server will originate from.
        /// </summary>
        IPEndPoint LocalEndPoint { get; }

        /// <summary>
        /// Gets the maximum size of messages sent and received (in bytes).
        /// </summary>
        int MaximumMessageSize { get; }

        /// <summary>
        /// The HTTP proxy host the client will use if required to get through a firewall.
        /// </summary>
        string HttpProxyHost { get; }

        /// <summary>
        /// The HTTP proxy port the client will use if required to get through a firewall.
        /// </summary>
        int HttpProxyPort { get; }

        /// <summary>
        /// The HTTP proxy authentication that may be used by an authenticating proxy.
        /// </summary>
        IHttpProxyAuthentication HttpProxyAuth { get; }

        /// <summary>
        /// Gets the reconnection timeout in milliseconds.
        /// </summary>
        int ReconnectionTimeout { get; }

        /// <summary>
        /// Gets the reconnection strategy.
        /// </summary>
        IReconnectionStrategy ReconnectionStrategy { get; }
    }
}
