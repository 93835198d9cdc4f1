/*
 * Configures and opens client sessions through a chain of factory values. Every setter checks or
 * normalizes its argument and returns a new SessionFactory that carries the same container
 * factory. The new factory also holds either the attributes returned by the matching Set call or
 * an edited copy of the Context struct. Every Open and OpenAsync overload, including the callback
 * Open, ends in OpenSession, which makes one attempt through TryOpenSession and then retries
 * transient failures as the initial retry strategy directs. Each attempt builds its own data
 * types, routing, request registry and services, creates the internal session and hands everything
 * to the container factory's StartSession, which wires the handlers and connects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Internal.Streams;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Serializers;
using EvteNex.ClientInterface.CommandServices.Services.V4;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Commands.Ping;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.Utils;
using EvteNex.ClientInterface.Utils.Cache;
using EvteNex.ClientInterface.V4StackClient.CommandClientV4;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Client.Types;
using ICredentials = EvteNex.DiffusionCore.Client.Types.ICredentials;

namespace EvteNex.ClientInterface.Session {
    /// <summary>
    /// A factory for <see cref="ISession"/> objects.
    /// 
    /// This is an immutable structure. All setter methods return newly allocated
    /// session factories without mutating instances on which they are called.
    /// 
    /// Session factories are intended to be long-lived and reusable. Client
    /// applications should create the required factory once only for a given
    /// session configuration.
    /// </summary>
    internal sealed class SessionFactory : ISessionFactory {

        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The lazily created singleton factory instance.
        /// </summary>
        private static readonly Lazy<ISessionFactory> INSTANCE = new Lazy<ISessionFactory>(() => new SessionFactory());

        /// <summary>
        /// Maximum timeout in milliseconds.
        /// </summary>
        private const int MAXIMUM_TIMEOUT_MILLISECONDS = 1000 * 60 * 60;

        /// <summary>
        /// Immutable session attributes.
        /// </summary>
        private readonly SessionAttributesCore attributes;

        /// <summary>
        /// Session context.
        /// </summary>
        private readonly Context context;

        /// <summary>
        /// The <see cref="ISessionContainerFactory"/> used to create the sessionContainer.
        /// </summary>
        private readonly ISessionContainerFactory sessionContainerFactory;

        /// <summary>
        /// The singleton factory instance.
        /// </summary>
        public static ISessionFactory Instance {
            // A Lazy built from a delegate is thread-safe by default, so concurrent first reads
            // all receive the same default-configured factory.
            get {
                return INSTANCE.Value;
            }
        }

        /// <summary>
        /// Gets the current attributes.
        /// </summary>
        /// <returns>The attributes.</returns>
        public SessionAttributesCore GetAttributes() {
            return attributes;
        }

        /// <summary>
        /// Test the context principal.
        /// </summary>
        /// <param name="principal">The principal.</param>
        /// <returns>True if test passes.</returns>
        public bool TestContextPrincipal(string principal) {
            // Ordinal string equality. The default principal is the empty string, so
            // TestContextPrincipal("") is true on a fresh factory.
            return (context.Principal == principal);
        }

        /// <summary>
        /// Test the context credentials.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns>True if test passes.</returns>
        public bool TestContextCredentials(ICredentials credentials) {
            // The stored credentials are never null at this point: Context.DEFAULT supplies
            // no-credentials and the Credentials setter rejects null, so Equals is always called
            // on an object.
            return context.Credentials.Equals(credentials);
        }

        /// <summary>
        /// Test the context properties.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <returns>True if test passes.</returns>
        public bool TestContextProperties(Dictionary<string, string> properties) {
            // Compares the stored properties with the argument pair by pair, in the order each
            // dictionary enumerates them.
            return context.Properties.SequenceEqual(properties);
        }

        /// <summary>
        /// Test the ssl context.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <returns>True if the test passes.</returns>
        public bool TestContextRemoteCertificateValidationCallback(RemoteCertificateValidationCallback callback) {
            // Uses delegate equality. CertificateValidation stores a new wrapping delegate, so
            // passing its original callback here returns false.
            return context.RemoteCertificateValidationCallback == callback;
        }

        /// <summary>
        /// Test the context error handler.
        /// </summary>
        /// <param name="handler">The error handler.</param>
        /// <returns>True if test passes.</returns>
        public bool TestContextErrorHandler(EventHandler<SessionErrorHandlerEventArgs> handler) {
            // Handlers default to null, so a fresh factory matches a null argument.
            return context.ErrorHandler == handler;
        }

        /// <summary>
        /// Test the context event handler.
        /// </summary>
        /// <param name="handler">The event handler.</param>
        /// <returns>True if test passes.</returns>
        public bool TestContextEventHandler(EventHandler<SessionListenerEventArgs> handler) {
            return context.EventHandler == handler;
        }

        /// <summary>
        /// Private constructor initializes with defaults.
        /// </summary>
        private SessionFactory() {
            // Defaults come from the parameterless SessionAttributesCore and a copy of
            // Context.DEFAULT. The struct is copied, but its Properties dictionary is shared,
            // which is why the property setters replace the dictionary instead of adding to it.
            this.attributes = new SessionAttributesCore();
            this.context = Context.DEFAULT;
            this.sessionContainerFactory = new SessionContainerFactory();
        }

        /// <summary>
        /// Constructor with all explicit values.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="attributes"></param>
        /// <param name="sessionContainerFactory"></param>
        private SessionFactory(
            Context context, 
            SessionAttributesCore attributes,
            ISessionContainerFactory sessionContainerFactory) 
        {
            // Every setter ends here, passing the container factory through unchanged so a
            // test-injected factory survives the whole chain.
            this.attributes = attributes;
            this.context = context;
            this.sessionContainerFactory = sessionContainerFactory;
        }

        /// <summary>
        /// Internal constructor (test only).
        /// </summary>
        /// <param name="attributes"></param>
        /// <param name="sessionContainerFactory"></param>
        internal SessionFactory(
            SessionAttributesCore attributes,
            ISessionContainerFactory sessionContainerFactory) 
        {
            // Keeps the default context while letting a test supply its own container factory,
            // which then receives every StartSession call.
            this.attributes = attributes;
            this.context = Context.DEFAULT;
            this.sessionContainerFactory = sessionContainerFactory;
        }

        /// <summary>
        /// Builds the value sent under the "$Environment" property: "DOTNET_", the string from
        /// PropertyUtils.GetOS, "_" and Environment.Version, formatted with the invariant culture.
        /// </summary>
        private string GetEnvironmentProperty() {
            return string.Format(CultureInfo.InvariantCulture, "DOTNET_{0}_{1}", PropertyUtils.GetOS(), Environment.Version);
        }

        /// <inheritdoc/>
        public ISessionFactory ConnectionTimeout(int millisecondsTimeout) {
            // Values below 1 become Timeout.Infinite (-1), and values above one hour (3,600,000
            // ms) are clamped with a warning. For example, 0 becomes -1, 5,000,000 becomes
            // 3,600,000 and 30,000 is kept.
            if (millisecondsTimeout < 1) {
                // Both negative and zero timeouts are regarded as infinite.
                millisecondsTimeout = Timeout.Infinite;
            } else if (millisecondsTimeout > MAXIMUM_TIMEOUT_MILLISECONDS) {
                // We don't allow arbitrarily long timeouts.
                millisecondsTimeout = MAXIMUM_TIMEOUT_MILLISECONDS;
                LOG.Warn("Connection timeout has been set to the maximum allowed value of 1 hour.");
            }
            return new SessionFactory(context, attributes.SetConnectionTimeout(millisecondsTimeout), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory InitialRetryStrategy(RetryStrategy strategy) {
            // OpenSession reads Attempts and Interval from this strategy on every open.
            return new SessionFactory(context, attributes.SetInitialRetryStrategy(strategy), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory WriteTimeout(int millisecondsTimeout) {
            // Same rule as ConnectionTimeout: below 1 becomes infinite, and above one hour is
            // clamped and logged.
            if (millisecondsTimeout < 1) {
                // Both negative and zero timeouts are regarded as infinite.
                millisecondsTimeout = Timeout.Infinite;
            } else if (millisecondsTimeout > MAXIMUM_TIMEOUT_MILLISECONDS) {
                // We don't allow arbitrarily long timeouts.
                millisecondsTimeout = MAXIMUM_TIMEOUT_MILLISECONDS;
                LOG.Warn("Write timeout has been set to the maximum allowed value of 1 hour.");
            }
            return new SessionFactory(context, attributes.SetWriteTimeout(millisecondsTimeout), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory InputBufferSize(int sizeInBytes) {
            // The lower bound is shared with OutputBufferSize and MaximumMessageSize. No upper
            // bound is checked here.
            if (sizeInBytes < SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN) {
                throw new ArgumentOutOfRangeException(
                    "sizeInBytes",
                    string.Format("Size must not be less than {0}.", SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN));
            }

            return new SessionFactory(context, attributes.SetInputBufferSize(sizeInBytes), sessionContainerFactory);
        }
        
        /// <inheritdoc/>
        public ISessionFactory OutputBufferSize(int sizeInBytes) {
            if (sizeInBytes < SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN) {
                throw new ArgumentOutOfRangeException(
                    "sizeInBytes", 
                    string.Format("Size must not be less than {0}.", SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN));
            }

            return new SessionFactory(context, attributes.SetOutputBufferSize(sizeInBytes), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory RecoveryBufferSize(int sizeInMessages) {
            // Zero is accepted; only negative counts are rejected.
            if (sizeInMessages < 0) {
                throw new ArgumentOutOfRangeException("sizeInMessages", "The buffer size must not be less than 0.");
            }

            return new SessionFactory(context, attributes.SetRecoveryBufferSize(sizeInMessages), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory MaximumQueueSize(int sizeInMessages) {
            // Unlike the recovery buffer, the queue must hold at least one message.
            if (sizeInMessages < 1) {
                throw new ArgumentOutOfRangeException("sizeInMessages", "The buffer size must not be less than 1.");
            }

            return new SessionFactory(context, attributes.SetMaximumQueueSize(sizeInMessages), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory LocalEndPoint(IPEndPoint endPoint) {
            // The end point is passed on without any check.
            return new SessionFactory(context, attributes.SetLocalEndPoint(endPoint), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory MaximumMessageSize(int sizeInBytes) {
            if (sizeInBytes < SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN) {
                throw new ArgumentOutOfRangeException(
                    "sizeInBytes",
                    string.Format("Size must not be less than {0}.", SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN));
            }

            return new SessionFactory(context, attributes.SetMaximumMessageSize(sizeInBytes), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory HttpProxy(string host, int port) {
            // A null host is rejected first. The port must lie in the inclusive range
            // IPEndPoint.MinPort to IPEndPoint.MaxPort (0 to 65535).
            if (host == null) {
                throw new ArgumentNullException("host");
            }
            else if (port < IPEndPoint.MinPort || port > IPEndPoint.MaxPort) {
                throw new ArgumentOutOfRangeException("port",
                    string.Format("Port must be within IP Port range ({0}-{1}).", IPEndPoint.MinPort, IPEndPoint.MaxPort));
            }
            // Supplies the null-authentication instance, so neither proxy overload stores a null
            // authentication.
            return new SessionFactory(context, attributes.SetHttpProxy(host, port, EvteNex.ClientInterface.Client.Session.Proxy.NullHttpProxyAuthentication.INSTANCE), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory HttpProxy(string host, int port, EvteNex.ClientInterface.Client.Session.Proxy.IHttpProxyAuthentication authentication) {
            // Checks run in order: host, then port, then authentication, so the first failing
            // argument decides which exception is thrown.
            if (host == null) {
                throw new ArgumentNullException("host");
            }
            else if (port < IPEndPoint.MinPort || port > IPEndPoint.MaxPort) {
                throw new ArgumentOutOfRangeException("port",
                    string.Format("Port must be within IP Port range ({0}-{1}).", IPEndPoint.MinPort, IPEndPoint.MaxPort));
            }
            else if (authentication == null) {
                throw new ArgumentNullException("authentication");
            }
            return new SessionFactory(context, attributes.SetHttpProxy(host, port, authentication), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory NoReconnection() {
            // Same as ReconnectionTimeout(0).
            return new SessionFactory(context, attributes.SetReconnectionTimeout(0), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory ReconnectionTimeout(int millisecondsTimeout) {
            // Negative values clamp to 0, so ReconnectionTimeout(-5) configures the same as
            // NoReconnection(). There is no upper clamp here, unlike the connection and write
            // timeouts.
            if (millisecondsTimeout < 0) {
                millisecondsTimeout = 0;
            }
            return new SessionFactory(context, attributes.SetReconnectionTimeout(millisecondsTimeout), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory ReconnectionStrategy(EvteNex.ClientInterface.Client.Session.Reconnection.IReconnectionStrategy reconnectionStrategy) {
            return new SessionFactory(context, attributes.SetReconnectionStrategy(reconnectionStrategy), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory SessionStateChangedHandler(EventHandler<SessionListenerEventArgs> eventHandler) {
            // Context is a struct, so this line copies it. Editing the copy leaves this factory's
            // context untouched, which is what keeps earlier factories unchanged. If Context were
            // a class, this setter would modify the shared value, including Context.DEFAULT.
            Context context = this.context;
            // Null clears the handler, and a null handler adds no subscription in StartSession.
            context.EventHandler = eventHandler;
            return new SessionFactory(context, attributes, sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory SessionErrorHandler(EventHandler<SessionErrorHandlerEventArgs> errorHandler) {
            Context context = this.context;
            context.ErrorHandler = errorHandler;
            return new SessionFactory(context, attributes, sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory Principal(string principal) {
            Context context = this.context;
            // The throw expression rejects null before the copy is changed.
            context.Principal = principal ?? throw new ArgumentNullException("principal");
            return new SessionFactory(context, attributes, sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory Credentials(ICredentials credentials) {
            Context context = this.context;
            context.Credentials = credentials ?? throw new ArgumentNullException("credentials");
            return new SessionFactory(context, attributes, sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory NoCredentials() {
            // NoCredentials, Password and CustomCredentials all pass through Credentials, so that
            // setter's null check also covers the result of CredentialsFactory.
            return Credentials(CredentialsFactory.Instance.NoCredentials());
        }

        /// <inheritdoc/>
        public ISessionFactory Password(string password) {
            if (password == null) {
                throw new ArgumentNullException("password");
            }

            return Credentials(CredentialsFactory.Instance.Password(password));
        }

        /// <inheritdoc/>
        public ISessionFactory CustomCredentials(byte[] bytes) {
            if (bytes == null) {
                throw new ArgumentNullException("bytes");
            }

            return Credentials(CredentialsFactory.Instance.Custom(bytes));
        }

        /// <inheritdoc/>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public ISessionFactory SslContext(RemoteCertificateValidationCallback remoteCertificateValidationCallback) {
            // Stored as given; null removes any custom validation delegate.
            Context context = this.context;
            context.RemoteCertificateValidationCallback = remoteCertificateValidationCallback;
            return new SessionFactory(context, attributes, sessionContainerFactory);
        }
        
        /// <inheritdoc/>
        public ISessionFactory CertificateValidation(CertificateValidationCallback certificateValidationCallback) {
            Context context = this.context;
            // Wraps the caller's callback, ignoring the sender argument. The wrapper accepts the
            // certificate only when the callback returns ACCEPT, and a null callback clears the
            // stored delegate.
            context.RemoteCertificateValidationCallback = (certificateValidationCallback == null) ?
                null :
                new RemoteCertificateValidationCallback(
                    (_, certificate, chain, errors) => {
                        return certificateValidationCallback(certificate, chain, errors) == CertificateValidationResult.ACCEPT;
                    }
                );
            return new SessionFactory(context, attributes, sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory ServerHost(string host) {
            if (host == null) {
                throw new ArgumentNullException("host");
            }
            return new SessionFactory(context, attributes.SetServerHost(host), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory ServerPort(int port) {
            // The range is inclusive, so port 0 is accepted. Failures throw ArgumentException, not
            // the ArgumentOutOfRangeException thrown by HttpProxy.
            if (port < IPEndPoint.MinPort || port > IPEndPoint.MaxPort) {
                throw new ArgumentException("Invalid server port : " + port);
            }
            return new SessionFactory(context, attributes.SetServerPort(port), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory SecureTransport(bool secureTransport) {
            return new SessionFactory(context, attributes.SetSecureTransport(secureTransport), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory RequestPath(string requestPath) {
            // The path must be non-null, start with '/' and end with the required suffix. The
            // checks run in that order, so a path lacking both the leading slash and the suffix is
            // reported as missing the slash.
            if (requestPath == null) {
                throw new ArgumentNullException("requestPath");
            }
            else if (requestPath.StartsWith("/") == false) {
                throw new ArgumentException("The request path must begin with '/'");
            }
            else if (requestPath.EndsWith("/diffusion") == false) {
                throw new ArgumentException("The request path must end with '/diffusion'");
            }
            return new SessionFactory(context, attributes.SetRequestPath(requestPath), sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory Property(string key, string value) {
            if (key == null) {
                throw new ArgumentNullException("key");
            } else if (value == null) {
                throw new ArgumentNullException("value");
            }
            // Copies the current properties into a new dictionary, sized for one extra entry, so
            // the dictionary held by this factory and by Context.DEFAULT is never modified.
            Dictionary<string, string> properties = new Dictionary<string, string>(this.context.Properties.Count + 1);
            foreach (KeyValuePair<string, string> property in this.context.Properties) {
                properties.Add(property.Key, property.Value);
            }
            // The indexer overwrites an existing key where Add would throw. For example, {a:1}
            // followed by Property("a","2") gives {a:2}.
            properties[key] = value;
            Context context = this.context;
            context.Properties = properties;
            return new SessionFactory(context, attributes, sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISessionFactory Properties(IDictionary<string, string> properties) {
            if (properties == null) {
                throw new ArgumentNullException("properties");
            }
            // Existing entries are written first and the argument's entries second, so the
            // argument wins on a clash. For example, {a:1,b:2} merged with {b:3} gives {a:1,b:3}.
            Dictionary<string, string> merged = new Dictionary<string, string>(this.context.Properties.Count + properties.Count);
            foreach (KeyValuePair<string, string> property in this.context.Properties) {
                merged[property.Key] = property.Value;
            }
            foreach (KeyValuePair<string, string> property in properties) {
                merged[property.Key] = property.Value;
            }

            Context context = this.context;
            context.Properties = merged;
            return new SessionFactory(context, attributes, sessionContainerFactory);
        }

        /// <inheritdoc/>
        public ISession Open() {
            // The location is built from this factory's host, port, secure flag and request path.
            return OpenSession(GetServerLocation(attributes), CancellationToken.None);
        }

        /// <inheritdoc/>
        public ISession Open(string url) {
            // The explicit url replaces the location built from host, port, secure flag and path.
            // All other attributes still apply.
            return OpenSession(url, CancellationToken.None);
        }

        /// <inheritdoc/>
        public Task<ISession> OpenAsync() {
            return OpenAsync(CancellationToken.None);
        }

        /// <inheritdoc/>
        public async Task<ISession> OpenAsync(CancellationToken cancellationToken) {
            // Runs the blocking open, including retry sleeps, on a thread-pool thread. The token
            // reaches only OpenSession, where it is checked at the start of each attempt, not
            // while sleeping between attempts.
            return await Task.Run(() => {
                return OpenSession(GetServerLocation(attributes), cancellationToken);
            }).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public Task<ISession> OpenAsync(string url) {
            return OpenAsync(url, CancellationToken.None);
        }

        /// <inheritdoc/>
        public async Task<ISession> OpenAsync(string url, CancellationToken cancellationToken) {
            return await Task.Run(() => {
                return OpenSession(url, cancellationToken);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Opens a new session on first successful attempt using the configured retry strategy.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="cancellationToken">A token that may be used to cancel the operation.</param>
        /// <returns>The established session.</returns>
        /// <exception cref="SessionEstablishmentException">If the session could not be established
        /// after all retries were exhausted.</exception>
        /// <exception cref="OperationCanceledException">If the operation was cancelled.</exception>
        private ISession OpenSession(string url, CancellationToken cancellationToken) {
            // Rejects a null url before any attempt or retry.
            if (url == null) {
                throw new ArgumentNullException("url");
            }

            // Attempts counts retries after the first try, so Attempts 3 allows up to four
            // attempts. Interval is the number of milliseconds slept before each retry.
            RetryStrategy initialRetryStrategy = this.attributes.InitialRetryStrategy;
            int retries = initialRetryStrategy.Attempts;
            int retryInterval = initialRetryStrategy.Interval;

            ISession session;
            // Only SessionEstablishmentTransientException leads to retries. Any other exception,
            // including OperationCanceledException from the token check, leaves immediately.
            try {
                // Try to open the session before performing any retries.
                session = TryOpenSession(url, cancellationToken);
            } catch (SessionEstablishmentTransientException) {
                // With no retries configured, the caller sees the original transient exception
                // rather than a wrapped one.
                if (retries == 0) {
                    // If no retries are desired we can throw the original exception.
                    throw;
                } else if (retries == int.MaxValue) {
                    // int.MaxValue is logged as retrying indefinitely, but the loop below is still
                    // bounded by that count.
                    LOG.Info("SESSION_CONNECTION_RETRYING_INDEFINITELY", retryInterval);
                } else {
                    LOG.Info("SESSION_CONNECTION_RETRYING", retries, retryInterval);
                }
                // Example with Attempts 2 and Interval 500: the first try fails, then sleep 500
                // and fail (logged as retry 1), then sleep 500 and fail (retry 2). The loop ends
                // and the exception names 2 retries at 500 ms.
                for (int retryNumber = 0; retryNumber < retries; retryNumber++) {
                    try {
                        Thread.Sleep(retryInterval);
                        session = TryOpenSession(url, cancellationToken);
                    } catch (SessionEstablishmentTransientException) {
                        LOG.Info("SESSION_CONNECTION_RETRY_FAILED", retryNumber + 1, retryInterval);
                        continue;
                    } catch (ThreadInterruptedException ie) {
                        // This should never happen but we wrap it anyway.
                        throw new SessionEstablishmentException(ie);
                    }
                    // Returns on the first successful retry. A non-transient failure inside the
                    // loop propagates without further retries.
                    return session;
                }
                throw new SessionEstablishmentException(
                    "Failed to establish session after retrying " + retries
                    + " times at an interval of " + retryInterval + " milliseconds.");
            }
            return session;
        }

        /// <summary>
        /// Opens a new session.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="cancellationToken">A token that may be used to cancel the operation.</param>
        /// <returns>The new session.</returns>
        /// <exception cref="SessionEstablishmentException">If the session could not be established.</exception>
        private ISession TryOpenSession(
            string url,
            CancellationToken cancellationToken) {
            // Cancellation is checked here, before any per-attempt object is built.
            cancellationToken.ThrowIfCancellationRequested();

            // Fresh instances are created on every attempt and shared by the routing, registry and
            // serializers built below, so nothing from a failed attempt carries into the next one.
            DataTypes dataTypes = new DataTypes();
            TopicRouting topicRouting = new TopicRouting(dataTypes);
            RequestStreamRegistry requestStreamRegistry = new RequestStreamRegistry(dataTypes);
            CommandSerializers commandSerializers = new CommandSerializers(dataTypes);

            // The notify services share topicRouting and the messaging service shares
            // requestStreamRegistry. Inbound notifications and requests therefore reach the same
            // objects that are later handed to the session container.
            ServiceRegistry services = new ServiceRegistry {
                { StandardServices.SYSTEM_PING, new MonitoredPingService() },
                { StandardServices.USER_PING, new PingService() },
                { StandardServices.NOTIFY_SUBSCRIPTION, new NotifySubscriptionService(topicRouting) },
                { StandardServices.NOTIFY_UNSUBSCRIPTION, new NotifyUnsubscriptionService(topicRouting) },
                { StandardServices.MESSAGING_SEND, new RequestResponseService(requestStreamRegistry) }
            };

            // attrs carries the url and goes to both the internal session and the container, while
            // this factory's field keeps referring to its own attributes object.
            SessionAttributesCore attrs = attributes.SetServerUrl(url);
            V4SessionFactory sessionFactory = new V4SessionFactory(
                commandSerializers,
                new V4CredentialsTunnel(commandSerializers),
                dataTypes);

            // Build modified session properties
            Dictionary<string, string> properties = context.Properties.ToDictionary(x => x.Key, x => x.Value);
            // Any caller-supplied "$Environment" value is replaced by the computed one. This
            // happens on a copy, so the context's properties stay as configured.
            if (properties.ContainsKey("$Environment")) {
                properties["$Environment"] = GetEnvironmentProperty();
            } else {
                properties.Add("$Environment", GetEnvironmentProperty());
            }

            // Principal, credentials, properties and the certificate callback come from the
            // context; everything else comes from attrs.
            IInternalSession internalSession = sessionFactory.Create(
                url,
                this.context.Principal,
                this.context.Credentials,
                attrs,
                services,
                topicRouting,
                properties,
                context.RemoteCertificateValidationCallback);

            // Create the session container
            ITopicSelectorParser topicSelectorParser = new TopicSelectorParser(new SimpleCache<string, IInternalTopicSelector>());
            // StartSession subscribes both handlers, closes topicRouting when the state becomes
            // closed, and calls Connect before returning. A failure there surfaces from this
            // attempt, where OpenSession decides whether to retry.
            ISession session = sessionContainerFactory.StartSession(
                dataTypes, topicRouting, requestStreamRegistry, sessionFactory, internalSession,
                services, attrs, context.EventHandler, context.ErrorHandler, topicSelectorParser);

            return session;
        }

        /// <inheritdoc/>
        public void Open(string url, ISessionOpenCallback callback) {
            // Passes the plain callback as the context object, and the adapter forwards to it, so
            // one generic path serves both overloads.
            this.Open(url, callback, new SessionOpenContextCallbackAdapter());
        }

        /// <inheritdoc/>
        public void Open<TContext>(string url, TContext context, ISessionOpenContextCallback<TContext> callback) {
            // Starts the open in the background and returns at once. The task is not awaited, so
            // both callbacks run on a thread-pool thread.
            Task.Run(() => {
                try {
                    callback.OnOpened(context, OpenSession(url, CancellationToken.None));
                // Callback based approach does not use retries therefore we assume that any exception from the openSession
                // other than fatal is an ACCESS_DENIED, e.g. bad credentials used in connection.
                } catch (Exception e) when (!e.IsFatal()) {
                    // Every non-fatal failure, including exhausted retries or an exception thrown
                    // from OnOpened, is reported with this single reason.
                    callback.OnError(context, ErrorReason.ACCESS_DENIED);
                }
            });
        }

        /// <summary>
        /// The url to be used for the request.
        /// </summary>
        /// <param name="attributes">The session attributes.</param>
        /// <returns>The location.</returns>
        public string GetServerLocation(SessionAttributesCore attributes) {
            // Only these four attributes shape the location. Other attributes, such as the proxy,
            // do not affect the url.
            string serverHost = attributes.ServerHost;
            int serverPort = attributes.ServerPort;
            bool secureTransport = attributes.SecureTransport;
            string requestPath = attributes.RequestPath;

            string scheme = GetScheme(secureTransport);

            if ((secureTransport && serverPort == 443) || (!secureTransport && serverPort == 80)) {
                return scheme + serverHost + requestPath;
            } else {
                return scheme + serverHost + ":" + serverPort + requestPath;
            }
        }

        private string GetScheme(bool isSecure) {
            // Secure transport selects the wss scheme, and plain transport selects ws.
            return isSecure ? "wss://" : "ws://";
        }

        /// <summary>
        /// Capture all of the fields that not widely used. This avoids having lots of field that are mostly empty/null.
        /// </summary>
        struct Context {
            public string Principal;
            public ICredentials Credentials;
            public EventHandler<SessionListenerEventArgs> EventHandler;
            public EventHandler<SessionErrorHandlerEventArgs> ErrorHandler;
            public RemoteCertificateValidationCallback RemoteCertificateValidationCallback;
            /// <summary>
            /// Exposed read-only, so setters replace the whole dictionary instead of editing it.
            /// </summary>
            public IReadOnlyDictionary<string, string> Properties;

            /// <summary>
            /// Principal is empty, properties are empty and credentials are no-credentials. Both
            /// handlers and the certificate callback stay null.
            /// </summary>
            public static readonly Context DEFAULT = new Context {
                Principal = string.Empty,
                Properties = new Dictionary<string, string>(0),
                Credentials = CredentialsFactory.Instance.NoCredentials()
            };
        }

        /// <summary>
        /// Provide an adapter to wrap our callback based ISessionOpenCallback into a generic callback.
        /// </summary>
        private sealed class SessionOpenContextCallbackAdapter : ISessionOpenContextCallback<ISessionOpenCallback> {

            /// <inheritdoc/>
            public void OnError(ISessionOpenCallback context, ErrorReason errorReason) {
                // The context object is the caller's plain callback, so the error reason is
                // forwarded to it unchanged.
                context.OnError(errorReason);
            }

            /// <inheritdoc/>
            public void OnOpened(ISessionOpenCallback context, ISession session) {
                // Forwards the opened session to the plain callback held as the context.
                context.OnOpened(session);
            }
        }
    }
}
