/*
 * Holds the settings for a client session as an immutable value. Every Set method copies the
 * current instance through the private copy constructor, changes one property (or the three proxy
 * properties) in an object initializer, and returns the copy, leaving the receiver untouched.
 * Callers chain these calls from the default-constructed instance. That instance fills sizes and
 * timeouts from SessionAttributes constants and leaves server, proxy, retry and reconnection
 * settings empty. Copies are shallow, so reference values such as the endpoint and the strategies
 * are shared between instances.
 */
using System.Net;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Session.Proxy;
using EvteNex.ClientInterface.Client.Session.Reconnection;

namespace EvteNex.ClientInterface.Session
{
    internal sealed class SessionAttributesCore
        : ISessionAttributes
    {
        /// <summary>
        /// Kept apart from the property so that a null can be stored; readers never see the null,
        /// because the getter substitutes RetryStrategy.NO_RETRY.
        /// </summary>
        private RetryStrategy initialRetryStrategy;

        public string ServerUrl { get; private set; }

        public string ServerHost { get; private set; }

        public int ServerPort { get; private set; }

        public bool SecureTransport { get; private set; }

        public string RequestPath { get; private set; }

        public int ConnectionTimeout { get; private set; }

        public int InputBufferSize { get; private set; }

        public int OutputBufferSize { get; private set; }

        public int WriteTimeout { get; private set; }

        public int RecoveryBufferSize { get; private set; }

        public int MaximumQueueSize { get; private set; }

        public IPEndPoint LocalEndPoint { get; private set; }

        public int MaximumMessageSize { get; private set; }

        public RetryStrategy InitialRetryStrategy
        {
            get { return this.initialRetryStrategy ?? RetryStrategy.NO_RETRY; }
            private set { this.initialRetryStrategy = value; }
        }

        public string HttpProxyHost { get; private set; }

        public int HttpProxyPort { get; private set; }

        public IHttpProxyAuthentication HttpProxyAuth { get; private set; }

        public int ReconnectionTimeout { get; private set; }

        public IReconnectionStrategy ReconnectionStrategy { get; private set; }

        public SessionAttributesCore()
        {
            // Set sensible defaults for attributes - careful about mutable vs immutable!
            this.ServerUrl = null;
            this.ServerHost = null;
            this.ServerPort = 0;
            this.SecureTransport = false;
            this.RequestPath = SessionAttributes.DEFAULT_REQUEST_PATH;
            this.ConnectionTimeout = SessionAttributes.DEFAULT_CONNECTION_TIMEOUT;
            this.InputBufferSize = SessionAttributes.DEFAULT_INPUT_BUFFER_SIZE;
            this.OutputBufferSize = SessionAttributes.DEFAULT_OUTPUT_BUFFER_SIZE;
            this.WriteTimeout = SessionAttributes.DEFAULT_WRITE_TIMEOUT;
            this.RecoveryBufferSize = SessionAttributes.DEFAULT_RECOVERY_BUFFER_SIZE;
            this.MaximumQueueSize = SessionAttributes.DEFAULT_MAXIMUM_QUEUE_SIZE;
            this.MaximumMessageSize = SessionAttributes.DEFAULT_MAXIMUM_MESSAGE_SIZE;
            // Null here reads back through the property as RetryStrategy.NO_RETRY.
            this.initialRetryStrategy = null;
            this.HttpProxyHost = null;
            this.HttpProxyPort = 0;
            this.HttpProxyAuth = null;
            this.ReconnectionTimeout = SessionAttributes.DEFAULT_RECONNECTION_TIMEOUT;
            this.ReconnectionStrategy = null;
            this.LocalEndPoint = null;
        }

        /// <summary>
        /// Does not chain to the public constructor, so any property left out of this list would
        /// come back as null, zero or false in every copy, silently undoing earlier Set calls; a
        /// new property must be copied here too.
        /// </summary>
        private SessionAttributesCore(SessionAttributesCore other)
        {
            this.ServerUrl = other.ServerUrl;
            this.ServerHost = other.ServerHost;
            this.ServerPort = other.ServerPort;
            this.SecureTransport = other.SecureTransport;
            this.RequestPath = other.RequestPath;
            this.ConnectionTimeout = other.ConnectionTimeout;
            this.InputBufferSize = other.InputBufferSize;
            this.OutputBufferSize = other.OutputBufferSize;
            this.WriteTimeout = other.WriteTimeout;
            this.RecoveryBufferSize = other.RecoveryBufferSize;
            this.MaximumQueueSize = other.MaximumQueueSize;
            this.MaximumMessageSize = other.MaximumMessageSize;
            // Copies through the property getter, so a source holding null yields a copy that
            // stores NO_RETRY explicitly; the value read is the same either way.
            this.InitialRetryStrategy = other.InitialRetryStrategy;
            this.HttpProxyHost = other.HttpProxyHost;
            this.HttpProxyPort = other.HttpProxyPort;
            this.HttpProxyAuth = other.HttpProxyAuth;
            this.ReconnectionTimeout = other.ReconnectionTimeout;
            this.ReconnectionStrategy = other.ReconnectionStrategy;
            // IPEndPoint is a mutable class and is shared rather than cloned, so changing its
            // Address or Port afterwards affects every instance derived from this one.
            this.LocalEndPoint = other.LocalEndPoint;
        }

        public SessionAttributesCore SetServerUrl(string url)
        {
            // The object initializer runs after the copy and may use the private setter because it
            // is inside the class. Example: a.SetServerPort(443) returns b with ServerPort 443,
            // while a keeps its old port and both share every other value.
            return new SessionAttributesCore(this) { ServerUrl = url };
        }

        public SessionAttributesCore SetServerHost(string host)
        {
            return new SessionAttributesCore(this) { ServerHost = host };
        }

        public SessionAttributesCore SetServerPort(int port)
        {
            return new SessionAttributesCore(this) { ServerPort = port };
        }

        public SessionAttributesCore SetSecureTransport(bool secureTransport)
        {
            return new SessionAttributesCore(this) { SecureTransport = secureTransport };
        }

        public SessionAttributesCore SetRequestPath(string path)
        {
            return new SessionAttributesCore(this) { RequestPath = path };
        }

        public SessionAttributesCore SetConnectionTimeout(int timeout)
        {
            return new SessionAttributesCore(this) { ConnectionTimeout = timeout };
        }

        public SessionAttributesCore SetInputBufferSize(int size)
        {
            return new SessionAttributesCore(this) { InputBufferSize = size };
        }

        public SessionAttributesCore SetOutputBufferSize(int size)
        {
            return new SessionAttributesCore(this) { OutputBufferSize = size };
        }

        public SessionAttributesCore SetWriteTimeout(int timeout)
        {
            return new SessionAttributesCore(this) { WriteTimeout = timeout };
        }

        public SessionAttributesCore SetRecoveryBufferSize(int size)
        {
            return new SessionAttributesCore(this) { RecoveryBufferSize = size };
        }

        public SessionAttributesCore SetMaximumQueueSize(int size)
        {
            return new SessionAttributesCore(this) { MaximumQueueSize = size };
        }

        public SessionAttributesCore SetLocalEndPoint(IPEndPoint endpoint)
        {
            return new SessionAttributesCore(this) { LocalEndPoint = endpoint };
        }

        public SessionAttributesCore SetMaximumMessageSize(int size)
        {
            return new SessionAttributesCore(this) { MaximumMessageSize = size };
        }

        public SessionAttributesCore SetInitialRetryStrategy(RetryStrategy retryStrategy)
        {
            // Writes the field rather than the property, so passing null stores null and the
            // getter later reports NO_RETRY.
            return new SessionAttributesCore(this) { initialRetryStrategy = retryStrategy };
        }

        public SessionAttributesCore SetHttpProxy(string host, int port, IHttpProxyAuthentication authentication)
        {
            // All three proxy values are replaced together, so a call with null authentication
            // clears any authentication set before.
            return new SessionAttributesCore(this) { HttpProxyHost = host, HttpProxyPort = port, HttpProxyAuth = authentication };
        }

        public SessionAttributesCore SetReconnectionTimeout(int timeout)
        {
            return new SessionAttributesCore(this) { ReconnectionTimeout = timeout };
        }

        public SessionAttributesCore SetReconnectionStrategy(IReconnectionStrategy strategy)
        {
            // A null strategy is stored as is; unlike the initial retry strategy, no default
            // replaces it on read.
            return new SessionAttributesCore(this) { ReconnectionStrategy = strategy };
        }
    }
}
