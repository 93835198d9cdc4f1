/*
 * Builds client sessions through an immutable fluent factory. Every configuration call returns a
 * new SessionFactory holding either a copied Context (principal, credentials, handlers,
 * certificate callback, properties) or a new attributes object built from the current one, and the
 * receiver is left unchanged. Open first calls DoInitialise, which creates fresh per-session
 * routing, stream registries and services, asks the internal session factory for the
 * connection-level session, wraps it in SessionImpl and wires the events. The chosen Open overload
 * then connects it, either blocking or through a callback.
 */
using EvteNex.ClientInterface.Client.Session.Impl;
using EvteNex.ClientInterface.Client.Session.Proxy;
using EvteNex.ClientInterface.Client.Session.Reconnection;
using EvteNex.ClientInterface.CommandServices.Serializers;
using EvteNex.ClientInterface.CommandServices.Services;
using EvteNex.ClientInterface.CommandServices.Services.V4;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services.Commands.Ping;
using EvteNex.ClientInterface.Utils.Cache;
using EvteNex.ClientInterface.V4StackClient.CommandClientV4;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Client.Types;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using ICredentials = EvteNex.DiffusionCore.Client.Types.ICredentials;

namespace EvteNex.ClientInterface.Client.Session
{
    internal class SessionFactory : ISessionFactory
    {
        /// <summary>
        /// Holds the factory settings that are not session attributes. In this file a Context is
        /// only changed inside the object initializer of a fresh copy made by the copy constructor,
        /// so a Context already held by a factory is not modified.
        /// </summary>
        internal class Context
        {
            /// <summary>
            /// Used only to build the defaults instance.
            /// </summary>
            private Context() { }
            public Context(Context old)
            {
                CredentialsFactory = old.CredentialsFactory;
                InternalSessionFactory = old.InternalSessionFactory;
                Principal = old.Principal;
                Credentials = old.Credentials;
                EventHandler = old.EventHandler;
                ErrorHandler = old.ErrorHandler;
                RemoteCertificateValidationCallback = old.RemoteCertificateValidationCallback;
                // The dictionary reference is shared, not copied. This works because Property and
                // Properties build a new dictionary rather than changing the existing one.
                Properties = old.Properties;
            }

            /// <summary>
            /// Starts from defaults, which sets only Principal, then fills in the two factories,
            /// the no-credentials value and an empty property set. Both handlers and the
            /// certificate callback stay null until they are set.
            /// </summary>
            public Context(IInternalSessionFactory internalSessionFactory, ICredentialsFactory credentialsFactory)
                : this(defaults)
            {
                InternalSessionFactory = internalSessionFactory;
                CredentialsFactory = credentialsFactory;
                Credentials = credentialsFactory.NoCredentials();
                Properties = new Dictionary<string, string>();
            }

            private static readonly Context defaults = new Context()
            {
                Principal = string.Empty
            };

            public ICredentialsFactory CredentialsFactory { get; private set; }

            public IInternalSessionFactory InternalSessionFactory { get; private set; }

            public string Principal { get; set; }

            public ICredentials Credentials { get; set; }

            public IReadOnlyDictionary<string, string> Properties { get; set; }

            public EventHandler< SessionListenerEventArgs > EventHandler { get; set; }
            public EventHandler<SessionErrorHandlerEventArgs> ErrorHandler { get; set; }

            public RemoteCertificateValidationCallback RemoteCertificateValidationCallback { get; set; }
        }

        /// <summary>
        /// Not modified after construction: each builder call passes a new Context to a new
        /// factory.
        /// </summary>
        private readonly Context theContext;

        /// <summary>
        /// Holds timeouts, buffer sizes, proxy and reconnection settings. Each attribute method
        /// builds a new object from this one through SessionAttributesBuilder.
        /// </summary>
        private readonly ISessionAttributes theAttributes;

        /// <summary>
        /// These events belong to this instance only. Factories returned by the builder methods
        /// start with no subscribers, so handlers must be attached to the factory whose Open is
        /// called, or passed in through SessionStateChangedHandler and SessionErrorHandler.
        /// </summary>
        public event EventHandler< SessionListenerEventArgs > SessionStateChanged;
        public event EventHandler<SessionErrorHandlerEventArgs> ErrorNotified;

        /// <summary>
        /// Used by every builder method; no event subscriptions are carried over.
        /// </summary>
        private SessionFactory(Context context, ISessionAttributes sessionAttributes)
        {
            theContext = context;
            theAttributes = sessionAttributes;
        }

        /// <summary>
        /// Class for creating Diffusion session objects.
        /// </summary>
        internal SessionFactory()
        {
            // Default construction/initialisation
            CommandSerializers factory = new CommandSerializers(DATA_TYPES.Value);

            ICredentialsFactory credentialsFactory
                = new CredentialsFactory();

            // The V4 session factory and the serializers it uses share the lazily created
            // DataTypes instance.
            theContext = new Context(
                new V4SessionFactory(factory, new V4CredentialsTunnel(factory), DATA_TYPES.Value),
                credentialsFactory);

            // Attributes start from the builder's own defaults.
            theAttributes = new SessionAttributesBuilder().Build();
        }

        /// <summary>
        /// Holds a single DataTypes instance for the whole process, created on first use. Lazy's
        /// default mode makes that creation thread-safe.
        /// </summary>
        private static readonly Lazy<IDataTypes> DATA_TYPES = new Lazy<IDataTypes>(
            () => { return new DataTypes(); });

        /// <see cref="ISessionFactory.SessionStateChangedHandler(EventHandler{SessionListenerEventArgs})"/>
        public ISessionFactory SessionStateChangedHandler(EventHandler<SessionListenerEventArgs> eventHandler)
        {
            // Replaces any handler set earlier rather than adding to it. The handler is attached
            // to each session that DoInitialise creates.
            Context context = new Context(theContext)
            {
                EventHandler = eventHandler
            };

            return new SessionFactory(context, theAttributes);
        }

        /// <see cref="ISessionFactory.SessionErrorHandler(EventHandler{SessionErrorHandlerEventArgs})"/>
        public ISessionFactory SessionErrorHandler(EventHandler<SessionErrorHandlerEventArgs> errorHandler)
        {
            Context context = new Context(theContext)
            {
                ErrorHandler = errorHandler
            };

            return new SessionFactory(context, theAttributes);
        }

        /// <see cref="ISessionFactory.Principal(string)"/>
        public ISessionFactory Principal(string principal)
        {
            // Null is rejected; no other check is made on the value.
            if (principal == null)
            {
                throw new ArgumentNullException(nameof(principal));
            }

            Context context = new Context(theContext)
            {
                Principal = principal
            };

            return new SessionFactory(context, theAttributes);
        }

        /// <see cref="ISessionFactory.Credentials(ICredentials)"/>
        public ISessionFactory Credentials(ICredentials credentials)
        {
            // Null is rejected, so NoCredentials is the way to clear credentials.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            Context context = new Context(theContext)
            {
                Credentials = credentials
            };

            return new SessionFactory(context, theAttributes);
        }

        /// <see cref="ISessionFactory.NoCredentials"/>
        public ISessionFactory NoCredentials()
        {
            // The credential helpers build a value with the credentials factory and pass it
            // through Credentials, so they share its null check and its copy-then-replace
            // behaviour.
            return Credentials(theContext.CredentialsFactory.NoCredentials());
        }

        /// <see cref="ISessionFactory.Password(string)"/>
        public ISessionFactory Password(string password)
        {
            return Credentials(theContext.CredentialsFactory.Password(password));
        }

        /// <see cref="ISessionFactory.CustomCredentials(byte[])"/>
        public ISessionFactory CustomCredentials(byte[] bytes)
        {
            return Credentials(theContext.CredentialsFactory.Custom(bytes));
        }

        /// <see cref="ISessionFactory.ConnectionTimeout(int)"/>
        public ISessionFactory ConnectionTimeout(int timeout)
        {
            // Every attribute setter follows this pattern: copy the current attributes into a
            // builder, change one value and build a new attributes object. The Context is passed
            // on unchanged.
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes).SetConnectionTimeout(timeout).Build());
        }

        /// <see cref="ISessionFactory.InputBufferSize(int)"/>
        public ISessionFactory InputBufferSize(int size)
        {
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes).SetInputBufferSize(size).Build());
        }

        /// <see cref="ISessionFactory.OutputBufferSize(int)"/>
        public ISessionFactory OutputBufferSize(int size)
        {
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes).SetOutputBufferSize(size).Build());
        }

        /// <see cref="ISessionFactory.RecoveryBufferSize(int)"/>
        public ISessionFactory RecoveryBufferSize(int size)
        {
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes).SetRecoveryBufferSize(size).Build());
        }

        /// <see cref="ISessionFactory.MaximumQueueSize(int)"/>
        public ISessionFactory MaximumQueueSize(int size)
        {
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes).SetMaximumQueueSize(size).Build());
        }

        /// <see cref="ISessionFactory.LocalSocketAddress(SocketAddress)"/>
        public ISessionFactory LocalSocketAddress(SocketAddress address)
        {
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes).SetLocalSocketAddress(address).Build());
        }

        /// <see cref="ISessionFactory.SslContext(RemoteCertificateValidationCallback)"/>
        public ISessionFactory SslContext(RemoteCertificateValidationCallback remoteCertificateValidationCallback)
        {
            Context context = new Context(theContext)
            {
                RemoteCertificateValidationCallback = remoteCertificateValidationCallback
            };

            return new SessionFactory(context, theAttributes);
        }

        /// <see cref="ISessionFactory.WriteTimeout(int)"/>
        public ISessionFactory WriteTimeout(int timeout)
        {
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes).SetWriteTimeout(timeout).Build());
        }

        /// <see cref="ISessionFactory.MaximumMessageSize(int)"/>
        public ISessionFactory MaximumMessageSize(int size)
        {
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes).SetMaximumMessageSize(size).Build());
        }

        /// <see cref="ISessionFactory.HttpProxy(string, int)"/>
        public ISessionFactory HttpProxy(string host, int port)
        {
            // Without an authentication argument the proxy uses
            // NullHttpProxyAuthentication.INSTANCE, replacing any authentication set earlier.
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes)
                {
                    HttpProxyHost = host,
                    HttpProxyPort = port,
                    HttpProxyAuth = NullHttpProxyAuthentication.INSTANCE
                }.Build());
        }

        /// <see cref="ISessionFactory.HttpProxy(string, int, IHttpProxyAuthentication)"/>
        public ISessionFactory HttpProxy(string host, int port, IHttpProxyAuthentication authentication)
        {
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes)
                {
                    HttpProxyHost = host,
                    HttpProxyPort = port,
                    HttpProxyAuth = authentication
                }.Build());
        }

        /// <see cref="ISessionFactory.NoReconnection"/>
        public ISessionFactory NoReconnection()
        {
            // A reconnection timeout of 0 is how this factory turns reconnection off.
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes).SetReconnectionTimeout(0).Build());
        }

        /// <see cref="ISessionFactory.ReconnectionTimeout(int)"/>
        public ISessionFactory ReconnectionTimeout(int millisecondsTimeout)
        {
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes).SetReconnectionTimeout(millisecondsTimeout).Build());
        }

        /// <see cref="ISessionFactory.ReconnectionStrategy(IReconnectionStrategy)"/>
        public ISessionFactory ReconnectionStrategy(IReconnectionStrategy reconnectionStrategy)
        {
            return new SessionFactory(
                theContext,
                new SessionAttributesBuilder(theAttributes).SetReconnectionStrategy(reconnectionStrategy).Build());
        }

        /// <see cref="ISessionFactory.Property(string, string)" />
        public ISessionFactory Property(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Copies the existing properties into a new dictionary sized for one more entry. The
            // indexer then adds the key or replaces its value, so setting the same key twice keeps
            // only the last value.
            Dictionary<string, string> properties =
                new Dictionary<string, string>(theContext.Properties.Count + 1);
            foreach (var property in theContext.Properties)
            {
                properties.Add(property.Key, property.Value);
            }
            properties[key] = value;

            Context context = new Context(theContext)
            {
                Properties = properties
            };

            return new SessionFactory(context, theAttributes);
        }

        /// <see cref="ISessionFactory.Properties(IDictionary{string, string})" />
        public ISessionFactory Properties(IDictionary<string, string> properties)
        {
            if (properties == null)
            {
                throw new ArgumentNullException(nameof(properties));
            }

            // Existing entries go in first and the argument's entries overwrite them: with {a:1}
            // already set and {a:2, b:3} passed, the result is {a:2, b:3}.
            Dictionary<string, string> newProperties =
               new Dictionary<string, string>(theContext.Properties.Count + properties.Count);
            foreach (var property in theContext.Properties)
            {
                newProperties.Add(property.Key, property.Value);
            }
            foreach (var property in properties)
            {
                newProperties[property.Key] = property.Value;
            }

            Context context = new Context(theContext)
            {
                Properties = newProperties
            };
            return new SessionFactory(context, theAttributes);
        }

        /// <see cref="ISessionFactory.Open(string)"/>
        public ISession Open(string url)
        {
            var pair = DoInitialise(url);
            ISession result = pair.Item1;
            IInternalSession internalSession = pair.Item2;
            // The blocking Connect runs before the session is returned, so any exception it throws
            // reaches the caller instead of a session.
            internalSession.Connect();
            return result;
        }

        /// <see cref="ISessionFactory.Open(string, ISessionOpenCallback)"/>
        public void Open(string url, ISessionOpenCallback callback)
        {
            var pair = DoInitialise(url);
            ISession result = pair.Item1;
            IInternalSession internalSession = pair.Item2;
            // Passes the public session wrapper, not the internal one, together with the callback;
            // this overload returns nothing to the caller.
            internalSession.Connect(result, callback);
        }

        /// <see cref="ISessionFactory.Open{TC}(string, TC, ISessionOpenContextCallback{TC})"/>
        public void Open<TC>(string url, TC context, ISessionOpenContextCallback<TC> callback)
        {
            var pair = DoInitialise(url);
            ISession result = pair.Item1;
            IInternalSession internalSession = pair.Item2;
            internalSession.Connect(result, context, callback);
        }

        /// <summary>
        /// Event handler for notifying a new error has occurred.
        /// </summary>
        /// <param name="args">Details of the event.</param>
        private void OnSessionError(SessionErrorHandlerEventArgs args)
        {
            // Raises this factory's own ErrorNotified event with the session's arguments, but with
            // the factory as sender.
            ErrorNotified?.Invoke(this, args);
        }

        /// <summary>
        /// Event handler for notifying the session state has been modified.
        /// </summary>
        /// <param name="args">Details of the event.</param>
        private void OnSessionStateChanged(SessionListenerEventArgs args)
        {
            // Forwards state changes in the same way; only this instance's subscribers receive
            // them.
            SessionStateChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Each call builds a separate object graph, so two sessions from one factory share only
        /// the DataTypes instance and the factory's Context and attributes.
        /// </summary>
        private System.Tuple<ISession, IInternalSession> DoInitialise(string url)
        {
            IDataTypes dataTypes = DATA_TYPES.Value;
            // Topic routing is built first because the subscription services registered below need
            // it.
            ClientInterface.Client.Internal.Routing.TopicRouting topicRouting =
                new ClientInterface.Client.Internal.Routing.TopicRouting(dataTypes);
            Internal.Services.SendService sendService =
                new ClientInterface.Client.Internal.Services.SendService();

            ClientInterface.Client.Internal.Streams.RequestStreamRegistry requestStreamRegistry =
                new ClientInterface.Client.Internal.Streams.RequestStreamRegistry(dataTypes);
            ClientInterface.Client.Internal.Streams.MessageStreamRegistry messageStreamRegistry =
                new ClientInterface.Client.Internal.Streams.MessageStreamRegistry();

            // Six standard services are registered. The subscription, unsubscription and messaging
            // services are tied to this session's topic routing or request stream registry.
            ClientInterface.Services.ServiceRegistry serviceRegistry =
                new ClientInterface.Services.ServiceRegistry();
            serviceRegistry.Add(
                ClientInterface.Services.Definition.StandardServices.SYSTEM_PING,
                new MonitoredPingService());
            serviceRegistry.Add(
                ClientInterface.Services.Definition.StandardServices.USER_PING,
                new PingService());
            serviceRegistry.Add(
                ClientInterface.Services.Definition.StandardServices.NOTIFY_SUBSCRIPTION,
                new Internal.Services.NotifySubscriptionService(topicRouting));
            serviceRegistry.Add(
                ClientInterface.Services.Definition.StandardServices.NOTIFY_UNSUBSCRIPTION,
                new Internal.Services.NotifyUnsubscriptionService(topicRouting));
            // The same SendService instance is also passed to SessionImpl below.
            serviceRegistry.Add(ClientInterface.Services.Definition.StandardServices.SEND, sendService);
            serviceRegistry.Add(
                ClientInterface.Services.Definition.StandardServices.MESSAGING_SEND,
                new Internal.Services.RequestResponseService(requestStreamRegistry));

            // Builds the final attributes with the URL applied, leaving this factory's attributes
            // untouched for later Open calls.
            ISessionAttributes sessionAttributes = new SessionAttributesBuilder(theAttributes).Build(url);

            // The internal session factory creates the connection-level session from the URL,
            // principal, credentials, attributes, services, routing, properties and certificate
            // callback held by this factory.
            IInternalSession internalSession = theContext.InternalSessionFactory.Create(
                url,
                theContext.Principal,
                theContext.Credentials,
                sessionAttributes,
                serviceRegistry,
                topicRouting,
                theContext.Properties,
                theContext.RemoteCertificateValidationCallback);

            // SessionImpl is the object handed to the user. It wraps the internal session together
            // with the same registries, routing and send service, plus a topic selector parser
            // with its own cache.
            SessionImpl session = new SessionImpl(
                internalSession,
                serviceRegistry,
                sessionAttributes,
                dataTypes,
                topicRouting,
                sendService,
                new ClientInterface.TopicSelectors.TopicSelectorParser(
                    new SimpleCache<string, EvteNex.ClientInterface.TopicSelectors.IInternalTopicSelector>()),
                requestStreamRegistry,
                messageStreamRegistry);

            // Subscribed in this order: the handlers from SessionStateChangedHandler and
            // SessionErrorHandler, then the forwarders to this factory's events, then the clean-up
            // step.
            session.StateChanged += theContext.EventHandler;
            session.ErrorNotified += theContext.ErrorHandler;

            // Ensure the events get hooked up and called for any listeners
            session.StateChanged += (o, args) => OnSessionStateChanged(args);
            session.ErrorNotified += (o, args) => OnSessionError(args);

            // Clean up our topic routing object when the session becomes closed
            session.StateChanged += (o, args) =>
            {
                // Closes this session's topic routing once the new state reports closed. Routing
                // is created per session, so no other session is affected.
                if (args.NewState.Closed)
                {
                    topicRouting.Close();
                }
            };

            // Both objects are returned because Open gives the user the SessionImpl but must call
            // Connect on the internal session.
            return System.Tuple.Create<ISession, IInternalSession>(session, internalSession);
        }
    }
}
