using System;
using System.Net;
using System.Net.Security;
using EvteNex.ClientInterface.Client.Session.Proxy;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    /// Immutable attribute container for http proxy configuration attributes.
    /// </summary>
    /// <since>6.8</since>
    /// <see cref="ConnectionAttributes"/>
    internal sealed class HttpProxyAttributes
    {
        /// <summary>
        /// The host attribute.
        /// </summary>
        public string Host { get; }

        /// <summary>
        /// The port attribute.
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// The CONNECT message authentication handler attribute.
        /// </summary>
        public IHttpProxyAuthenticationChallengeHandler AuthenticationHandler { get; }

        /// <summary>
        /// Initialize instance.
        /// </summary>
        /// <param name="host">Proxy host</param>
        /// <param name="port">Proxy port</param>
        /// <param name="authenticationhandler">CONNECT message authentication challenge handler</param>
        public HttpProxyAttributes(
            string host,
            int port,
            IHttpProxyAuthenticationChallengeHandler authenticationhandler
            )
        {
            this.Host = host;
            this.Port = port;
            this.AuthenticationHandler = authenticationhandler;
        }
    }

    /// <summary>
    /// Immutable attribute container for various connection configuration.
    /// </summary>
    /// <since>5.8</since>
    internal sealed class ConnectionAttributes
    {
        /// <summary>
        /// The destination to use if no other destination is configured.
        /// </summary>
        public const string DEFAULT_DESTINATION_STRING = "ws://localhost:8080";

        /// <summary>
        /// The default output buffer size.
        /// </summary>
        /// <remarks>
        /// Equates to 1MiB.
        /// </remarks>
        public const int DEFAULT_OUTPUT_BUFFER_SIZE_IN_BYTES = 1048576;

        /// <summary>
        /// The default input buffer size.
        /// </summary>
        /// <remarks>
        /// Equates to 1MiB.
        /// </remarks>
        public const int DEFAULT_INPUT_BUFFER_SIZE_IN_BYTES = 1048576;

        /// <summary>
        /// The default connection timeout.
        /// </summary>
        /// <remarks>
        /// Equates to 5sec.
        /// </remarks>
        public const int DEFAULT_CONNECTION_TIMEOUT_IN_MILLISECONDS = 5000;

        /// <summary>
        /// The default reconnection timeout.
        /// </summary>
        /// <remarks>
        /// Equates to 60sec.
        /// </remarks>
        public const int DEFAULT_RECONNECTION_TIMEOUT_IN_MILLISECONDS = 60000;

        /// <summary>
        /// The maximum size of a single message in bytes.
        /// </summary>
        public const int DEFAULT_MAXIMUM_MESSAGE_SIZE_IN_BYTES = 2147483647;

        /// <summary>
        /// The maximum size of message queue.
        /// </summary>
        public const int DEFAULT_MAXIMUM_QUEUE_SIZE_IN_MESSAGES = 1000;

        /// <summary>
        /// The default write timeout.
        /// </summary>
        /// <remarks>
        /// Equates to 2sec.
        /// </remarks>
        public const int DEFAULT_WRITE_TIMEOUT_IN_MILLISECONDS = 2000;

        /// <summary>
        /// Gets the destination.
        /// </summary>
        public Uri Destination { get; private set; }

        /// <summary>
        /// Gets the output buffer size.
        /// </summary>
        public int OutputBufferSize { get; private set; }

        /// <summary>
        /// Gets the input buffer size.
        /// </summary>
        public int InputBufferSize { get; private set; }

        /// <summary>
        /// Gets the connection timeout.
        /// </summary>
        public int ConnectionTimeout { get; private set; }

        /// <summary>
        /// Gets the reconnection timeout.
        /// </summary>
        public int ReconnectionTimeout { get; private set; }

        /// <summary>
        /// Gets the maximum message size.
        /// </summary>
        public int MaximumMessageSize { get; private set; }

        /// <summary>
        /// Gets the maximum queue size.
        /// </summary>
        public int MaximumQueueSize { get; private set; }

        /// <summary>
        /// Gets the write timeout.
        /// </summary>
        public int WriteTimeout { get; private set; }

        /// <summary>
        /// Gets the local endPoint.
        /// </summary>
        public IPEndPoint LocalEndPoint { get; private set; }

        /// <summary>
        /// Gets the remote certificate validation callback.
        /// </summary>
        public RemoteCertificateValidationCallback CertificateValidationCallback { get; private set; }

        /// <summary>
        /// Gets the http proxy attribute object.
        /// </summary>
        public HttpProxyAttributes HttpProxy { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ConnectionAttributes()
        {
            // Each default is set explicitly so that a new container is fully specified.
            Destination = new Uri(DEFAULT_DESTINATION_STRING);
            OutputBufferSize = DEFAULT_OUTPUT_BUFFER_SIZE_IN_BYTES;
            InputBufferSize = DEFAULT_INPUT_BUFFER_SIZE_IN_BYTES;
            ConnectionTimeout = DEFAULT_CONNECTION_TIMEOUT_IN_MILLISECONDS;
            ReconnectionTimeout = DEFAULT_RECONNECTION_TIMEOUT_IN_MILLISECONDS;
            // The default equals int.MaxValue, so message size is in effect unlimited.
            MaximumMessageSize = DEFAULT_MAXIMUM_MESSAGE_SIZE_IN_BYTES;
            MaximumQueueSize = DEFAULT_MAXIMUM_QUEUE_SIZE_IN_MESSAGES;
            WriteTimeout = DEFAULT_WRITE_TIMEOUT_IN_MILLISECONDS;
            // Null means no local endpoint is bound, so the system chooses one.
            LocalEndPoint = null;
            // Null means no custom certificate callback is set.
            CertificateValidationCallback = null;
            // Null means no HTTP proxy is used.
            HttpProxy = null;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other">The other attributes.</param>
        private ConnectionAttributes(ConnectionAttributes other)
        {
            // The copy is shallow: the Uri, endpoint, callback and proxy objects are shared, not
            // cloned.
            Destination = other.Destination;
            OutputBufferSize = other.OutputBufferSize;
            InputBufferSize = other.InputBufferSize;
            ConnectionTimeout = other.ConnectionTimeout;
            ReconnectionTimeout = other.ReconnectionTimeout;
            MaximumMessageSize = other.MaximumMessageSize;
            MaximumQueueSize = other.MaximumQueueSize;
            WriteTimeout = other.WriteTimeout;
            LocalEndPoint = other.LocalEndPoint;
            CertificateValidationCallback = other.CertificateValidationCallback;
            HttpProxy = other.HttpProxy;
        }

        /// <summary>
        /// Builder method to change the destination, not to be confused with DestinationAttributes.
        /// </summary>
        /// <param name="destination">The new destination.</param>
        /// <returns>A new attribute container with modifications applied.</returns>
        public ConnectionAttributes SetDestination(Uri destination)
        {
            // Each setter returns a new container, so a shared instance never changes under other
            // holders.
            return new ConnectionAttributes(this) { Destination = destination };
        }

        /// <summary>
        /// Builder method to change the output buffer size.
        /// </summary>
        /// <param name="sizeInBytes">The new size (in bytes).</param>
        /// <returns>A new attribute container with modifications applied.</returns>
        public ConnectionAttributes SetOutputBufferSize(int sizeInBytes)
        {
            return new ConnectionAttributes(this) { OutputBufferSize = sizeInBytes };
        }

        /// <summary>
        /// Builder method to change the input buffer size.
        /// </summary>
        /// <param name="sizeInBytes">The new size (in bytes).</param>
        /// <returns>A new attribute container with modifications applied.</returns>
        public ConnectionAttributes SetInputBufferSize(int sizeInBytes)
        {
            return new ConnectionAttributes(this) { InputBufferSize = sizeInBytes };
        }

        /// <summary>
        /// Builder method to change the connection timeout.
        /// </summary>
        /// <param name="timeoutInMilliseconds">The new connection timeout.</param>
        /// <returns>A new attribute container with modifications applied.</returns>
        public ConnectionAttributes SetConnectionTimeout(int timeoutInMilliseconds)
        {
            return new ConnectionAttributes(this) { ConnectionTimeout = timeoutInMilliseconds };
        }

        /// <summary>
        /// Builder method to change the reconnection timeout.
        /// </summary>
        /// <param name="timeoutInMilliseconds">The new connection timeout.</param>
        /// <returns>A new attribute container with modifications applied.</returns>
        public ConnectionAttributes SetReconnectionTimeout(int timeoutInMilliseconds)
        {
            return new ConnectionAttributes(this) { ReconnectionTimeout = timeoutInMilliseconds };
        }

        /// <summary>
        /// Builder method to change the maximum message size.
        /// </summary>
        /// <param name="sizeInBytes">The size in bytes.</param>
        /// <returns>A new attribute container with modifications applied.</returns>
        public ConnectionAttributes SetMaximumMessageSize(int sizeInBytes)
        {
            return new ConnectionAttributes(this) { MaximumMessageSize = sizeInBytes };
        }

        /// <summary>
        /// Builder method to change the maximum queue size.
        /// </summary>
        /// <param name="sizeInMessages">The maximum size in messages.</param>
        /// <returns>A new attribute container with modifications applied.</returns>
        public ConnectionAttributes SetMaximumQueueSize(int sizeInMessages)
        {
            return new ConnectionAttributes(this) { MaximumQueueSize = sizeInMessages };
        }

        /// <summary>
        /// Builder method to change the write timeout.
        /// </summary>
        /// <param name="timeoutInMilliseconds">The new write timeout.</param>
        /// <returns>A new attribute container with modifications applied.</returns>
        public ConnectionAttributes SetWriteTimeout(int timeoutInMilliseconds)
        {
            return new ConnectionAttributes(this) { WriteTimeout = timeoutInMilliseconds };
        }

        /// <summary>
        /// Builder method to change the local endpoint
        /// </summary>
        /// <param name="endPoint">The IPEndPoint.</param>
        /// <returns>A new attribute container with modifications applied.</returns>
        public ConnectionAttributes SetLocalEndPoint(IPEndPoint endPoint)
        {
            return new ConnectionAttributes(this) { LocalEndPoint = endPoint };
        }

        /// <summary>
        /// Builder method to change the remote certificate validation method callback.
        /// </summary>
        /// <param name="callback">RemoteCertificateValidationCallback.</param>
        /// <returns>A new attribute container with modifications applied.</returns>
        public ConnectionAttributes SetCertificateValidationCallback(RemoteCertificateValidationCallback callback)
        {
            return new ConnectionAttributes(this) { CertificateValidationCallback = callback };
        }

        /// <summary>
        /// Builder method to change the http proxy attributes..
        /// </summary>
        /// <param name="proxyAttributes">Http proxy attributes.</param>
        /// <returns>A new attribute container with modifications applied.</returns>
        public ConnectionAttributes SetHttpProxy(HttpProxyAttributes proxyAttributes)
        {
            return new ConnectionAttributes(this) { HttpProxy = proxyAttributes };
        }
    }
}
