/*
 * Holds the settings a client session is opened with (server location, transport, timeouts,
 * buffer, queue and message sizes, retry and reconnection behaviour, HTTP proxy and local
 * endpoint) as an immutable value object. Every property has a private setter, so after
 * construction values change only through the Set methods. Each of these copies the whole object
 * with the private copy constructor, overrides one field (or the three proxy fields together) in
 * an object initializer, and returns the new instance while the original stays unchanged. Calls
 * can therefore be chained, and an instance can be handed around without any caller altering
 * another's view of it.
 */
namespace EvteNex.ClientInterface.Session
{
    using global::System.Net;

    using EvteNex.ClientInterface.Client.Session;
    using EvteNex.ClientInterface.Client.Session.Proxy;
    using EvteNex.ClientInterface.Client.Session.Reconnection;
    using EvteNex.ClientInterface.Client.Session.Retry;


    /// <summary>
    /// Implements ISessionAttributes; the Set methods return this concrete type rather than
    /// mutating, so callers must keep the returned instance.
    /// </summary>
    sealed internal class SessionAttributesCore
      : ISessionAttributes
    {
        #region fields

        /// <summary>
        /// Kept apart from its property so that "no policy chosen" can be stored as null while
        /// every reader of InitialRetryPolicy still gets a usable value.
        /// </summary>
        private IInternalRetryPolicy initialRetryPolicy;

        #endregion fields


        #region properties

        /// <inheritdoc />
        public string ServerUrl
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public string ServerHost
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public int ServerPort
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public bool SecureTransport
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public string RequestPath
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public int ConnectionTimeout
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public int InputBufferSize
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public int OutputBufferSize
        {
            get;
            private set;
        }
        /// <inheritdoc />
        public int WriteTimeout
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public int RecoveryBufferSize
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public int MaximumQueueSize
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public IPEndPoint LocalEndPoint
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public int MaximumMessageSize
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public IInternalRetryPolicy InitialRetryPolicy
        {
            get
            {
                // A null field is reported as InternalRetryPolicy.NoRetry, so readers, including
                // InitialRetryStrategy below, never see null here.
                return initialRetryPolicy ?? InternalRetryPolicy.NoRetry;
            }
            private set
            {
                initialRetryPolicy = value;
            }
        }

        /// <inheritdoc />
        public RetryStrategy InitialRetryStrategy
        {
            get
            {
                // Computed on every read rather than stored, so it always reflects the current
                // policy, including the NoRetry default when none was set.
                return InitialRetryPolicy.ToStrategy();
            }
        }

        /// <inheritdoc />
        public string HttpProxyHost
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public int HttpProxyPort
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public IHttpProxyAuthentication HttpProxyAuth
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public int ReconnectionTimeout
        {
            get;
            private set;
        }

        /// <inheritdoc />
        public IReconnectionStrategy ReconnectionStrategy
        {
            get;
            private set;
        }

        #endregion properties

        #region constructors

        /// <summary>
        /// Server URL, host, port and transport security are left empty (null, 0, false) and must
        /// be supplied through the Set methods; most numeric settings take SessionAttributes
        /// defaults, while the retry policy, proxy, reconnection strategy and local endpoint start
        /// unset.
        /// </summary>
        public SessionAttributesCore()
        {
            ServerUrl = null;
            ServerHost = null;
            ServerPort = 0;
            SecureTransport = false;
            RequestPath = SessionAttributes.DEFAULT_REQUEST_PATH;
            ConnectionTimeout = SessionAttributes.DEFAULT_CONNECTION_TIMEOUT;
            InputBufferSize = SessionAttributes.DEFAULT_INPUT_BUFFER_SIZE;
            OutputBufferSize = SessionAttributes.DEFAULT_OUTPUT_BUFFER_SIZE;
            WriteTimeout = SessionAttributes.DEFAULT_WRITE_TIMEOUT;
            RecoveryBufferSize = SessionAttributes.DEFAULT_RECOVERY_BUFFER_SIZE;
            MaximumQueueSize = SessionAttributes.DEFAULT_MAXIMUM_QUEUE_SIZE;
            MaximumMessageSize = SessionAttributes.DEFAULT_MAXIMUM_MESSAGE_SIZE;
            initialRetryPolicy = null;
            HttpProxyHost = null;
            HttpProxyPort = 0;
            HttpProxyAuth = null;
            ReconnectionTimeout = SessionAttributes.DEFAULT_RECONNECTION_TIMEOUT;
            ReconnectionStrategy = null;
            LocalEndPoint = null;
        }

        #endregion constructors

        #region copy constructors
        /// <summary>
        /// Copies every property one by one; reference values such as the proxy authentication,
        /// reconnection strategy and endpoint are shared, not cloned. It does not call the default
        /// constructor, so a property added to the class but not copied here would fall back to its
        /// type default (null or 0) on every Set call.
        /// </summary>
        private SessionAttributesCore(SessionAttributesCore other)
        {
            ServerUrl = other.ServerUrl;
            ServerHost = other.ServerHost;
            ServerPort = other.ServerPort;
            SecureTransport = other.SecureTransport;
            RequestPath = other.RequestPath;
            ConnectionTimeout = other.ConnectionTimeout;
            InputBufferSize = other.InputBufferSize;
            OutputBufferSize = other.OutputBufferSize;
            WriteTimeout = other.WriteTimeout;
            RecoveryBufferSize = other.RecoveryBufferSize;
            MaximumQueueSize = other.MaximumQueueSize;
            MaximumMessageSize = other.MaximumMessageSize;

            // Reading through the property on other applies the null-to-NoRetry substitution, so a
            // copy of a fresh instance stores NoRetry explicitly; the value readers see is the
            // same either way.
            InitialRetryPolicy = other.InitialRetryPolicy;
            HttpProxyHost = other.HttpProxyHost;
            HttpProxyPort = other.HttpProxyPort;
            HttpProxyAuth = other.HttpProxyAuth;
            ReconnectionTimeout = other.ReconnectionTimeout;
            ReconnectionStrategy = other.ReconnectionStrategy;
            LocalEndPoint = other.LocalEndPoint;
        }
        #endregion copy constructors

        #region setter functions

        /// <inheritdoc />
        public SessionAttributesCore SetServerUrl(string url)
        {
            // The copy constructor runs before the initializer, so only ServerUrl differs from
            // this instance; for example, a.SetServerPort(8080) yields b with port 8080 while a
            // still reports 0.
            return new SessionAttributesCore(this) { ServerUrl = url };
        }

        /// <inheritdoc />
        public SessionAttributesCore SetServerHost(string host)
        {
            return new SessionAttributesCore(this) { ServerHost = host };
        }

        /// <inheritdoc />
        public SessionAttributesCore SetServerPort(int port)
        {
            return new SessionAttributesCore(this) { ServerPort = port };
        }

        /// <inheritdoc />
        public SessionAttributesCore SetSecureTransport(bool secureTransport)
        {
            return new SessionAttributesCore(this) { SecureTransport = secureTransport };
        }
        /// <inheritdoc />
        public SessionAttributesCore SetRequestPath(string path)
        {
            return new SessionAttributesCore(this) { RequestPath = path };
        }

        /// <inheritdoc />
        public SessionAttributesCore SetConnectionTimeout(int timeout)
        {
            return new SessionAttributesCore(this) { ConnectionTimeout = timeout };
        }

        /// <inheritdoc />
        public SessionAttributesCore SetInputBufferSize(int size)
        {
            return new SessionAttributesCore(this) { InputBufferSize = size };
        }

        /// <inheritdoc />
        public SessionAttributesCore SetOutputBufferSize(int size)
        {
            return new SessionAttributesCore(this) { OutputBufferSize = size };
        }

        /// <inheritdoc />
        public SessionAttributesCore SetWriteTimeout(int timeout)
        {
            return new SessionAttributesCore(this) { WriteTimeout = timeout };
        }

        /// <inheritdoc />
        public SessionAttributesCore SetRecoveryBufferSize(int size)
        {
            return new SessionAttributesCore(this) { RecoveryBufferSize = size };
        }

        /// <inheritdoc />
        public SessionAttributesCore SetMaximumQueueSize(int size)
        {
            return new SessionAttributesCore(this) { MaximumQueueSize = size };
        }
        /// <inheritdoc />
        public SessionAttributesCore SetLocalEndPoint(IPEndPoint endpoint)
        {
            return new SessionAttributesCore(this) { LocalEndPoint = endpoint };
        }

        /// <inheritdoc />
        public SessionAttributesCore SetMaximumMessageSize(int size)
        {
            return new SessionAttributesCore(this){ MaximumMessageSize = size };
        }
        /// <inheritdoc />
        public SessionAttributesCore SetInitialRetryStrategy(RetryStrategy retryStrategy)
        {
            // Converts the public strategy into an internal policy and delegates, so both retry
            // setters share the same copy step.
            return SetInitialRetryPolicy(InternalRetryPolicy.FromStrategy(retryStrategy));
        }

        /// <inheritdoc />
        public SessionAttributesCore SetInitialRetryPolicy(IInternalRetryPolicy retryPolicy)
        {
            // Assigns the backing field directly rather than the property, so passing null stores
            // null and the getter then reports NoRetry.
            return new SessionAttributesCore(this){ initialRetryPolicy = retryPolicy};
        }

        /// <inheritdoc />
        public SessionAttributesCore SetHttpProxy(string host,
          int port, IHttpProxyAuthentication authentication)
        {
            // Host, port and authentication are replaced together in one copy, so the result never
            // mixes the new proxy address with earlier credentials.
            return new SessionAttributesCore(this) {
              HttpProxyHost = host, HttpProxyPort = port, HttpProxyAuth = authentication};
        }

        /// <inheritdoc />
        public SessionAttributesCore SetReconnectionTimeout(int timeout)
        {
            // Only the timeout changes; the reconnection strategy carried over from this instance
            // is untouched.
            return new SessionAttributesCore(this){ ReconnectionTimeout = timeout};
        }

        /// <inheritdoc />
        public SessionAttributesCore SetReconnectionStrategy(IReconnectionStrategy strategy)
        {
            // A null strategy is stored as given; unlike the retry policy, no default is
            // substituted when it is read.
            return new SessionAttributesCore(this){ ReconnectionStrategy = strategy};
        }

        #endregion setter functions
    }
}
