/*
 * Builds a client session from a URL, credentials and session attributes. Create copies buffer
 * sizes, timeouts, limits, the certificate callback and an optional HTTP proxy into ServerDetails,
 * and pairs it with the credentials in ConnectionDetails. It then builds a conversation set, a
 * flow-control measurement and builder over it, and a reconnection strategy, and wraps a TCP
 * connection in an InternalSession. The conversation set, its factory and the measurement are
 * handed to the session together, so the session can later swap the set and re-point the
 * measurement at the new one.
 */
using System.Collections.Generic;
using System.Net.Security;
using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.CommandServices.Services.V4;
using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Connection.Activity.Monitor;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.FlowControl;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.DiffusionCore.Connection;
using EvteNex.DiffusionCore.Connection.Connectors;
using EvteNex.DiffusionCore.Connection.Connectors.Connection;
using EvteNex.DiffusionCore.Serialization;
using ClientSession = EvteNex.ClientInterface.Client.Session;
using IClientSession = EvteNex.ClientInterface.Client.Session.ISession;
using IClientSessionFactory = EvteNex.ClientInterface.Client.Session.IInternalSessionFactory;
using IInternalSession = EvteNex.ClientInterface.V4StackClient.Session.IInternalSession;
using V4Credentials = EvteNex.DiffusionCore.V4Credentials;

namespace EvteNex.ClientInterface.V4StackClient.CommandClientV4 {

    /// <summary>
    /// Implements a factory for an {@link IClientSession session} instance, which
    /// communicates with the Diffusion server using protocol version 4 or 5.
    /// </summary>
    class V4SessionFactory : IClientSessionFactory
    {

        /// <summary>
        /// One monitor factory is held statically, so every session built by any instance of this
        /// factory shares it. Each call to Create uses it to build a separate session activity
        /// monitor.
        /// </summary>
        private static readonly IConnectionActivityMonitorFactory CONNECTION_ACTIVITY_MONITOR_FACTORY =
            new ConnectionActivityMonitorFactory();

        /// <summary>
        /// The serialization context instance for transport.
        /// </summary>
        private readonly ISerializationContext theSerializers;

        /// <summary>
        /// The V4 credentials tunnel service instance.
        /// </summary>
        private readonly V4CredentialsTunnel theV4CredentialsTunnel;

        /// <summary>
        /// A dictionary of data types supported by the client
        /// </summary>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Constructor used by the factory.
        /// </summary>
        /// <param name="serializers">the serialization context for transport.</param>
        /// <param name="credentialsTunnel">the V4 credentials tunnel service instance.</param>
        /// <param name="dataTypes">a dictionary of data types supported by the client</param>
        public V4SessionFactory(ISerializationContext serializers, V4CredentialsTunnel credentialsTunnel, IDataTypes dataTypes) {
            theSerializers = serializers;
            theV4CredentialsTunnel = credentialsTunnel;
            this.dataTypes = dataTypes;
        }

        /// <summary>
        /// Implementation of the create session method.
        /// </summary>
        /// Modified so that the correct default values were used
        /// Also modified to fix backward compatibility e.g. write timeout before MaximumMessageSize was added. 
        /// Which did not originally factor in backward compatibility.
        /// HttpProxyHost can be null 
        /// Added disabling of nagle algorithm for lower latency.
        /// 
        public IInternalSession Create(
                string url,
                string principal,
                ICredentials credentials,
                ClientSession.ISessionAttributes sessionAttributes,
                IServiceRegistry serviceRegistry,
                ITopicRouting topicRouting,
                IReadOnlyDictionary<string, string> proposedProperties,
                RemoteCertificateValidationCallback remoteCertificateValidationCallback
        ) {
            // Buffer sizes go through the constructor. The connection timeout and local endpoint
            // are set through the initializer.
            var serverDetails = new ServerDetails(
                url,
                sessionAttributes.InputBufferSize,
                sessionAttributes.OutputBufferSize
            ) {
                ConnectionTimeout = sessionAttributes.ConnectionTimeout,
                LocalEndPoint = sessionAttributes.LocalEndPoint
            };

            // Maintain backward compatibility.
            // Initial implementation was prior to MaximumMessageSize was added.
            try {
                // Any exception from reading or assigning the write timeout reaches the caller as
                // an ArgumentException with a fixed message.
                serverDetails.WriteTimeout = sessionAttributes.WriteTimeout;
            }
            catch( System.Exception){
                throw new System.ArgumentException("Invalid write timeout.");
            }

            try {
                // The maximum message size follows the same rule: any failure is turned into one
                // ArgumentException.
                serverDetails.MaximumMessageSize = sessionAttributes.MaximumMessageSize;
            }
            catch (System.Exception) {
                throw new System.ArgumentException("Invalid maximum message size.");
            }

            serverDetails.RemoteCertificateValidationCallback = remoteCertificateValidationCallback;
            // MaximumQueueSize sets the outbound queue size here. The same value is used below as
            // the limit for the conversation flow measurement.
            serverDetails.OutboundQueueSize = sessionAttributes.MaximumQueueSize;
            serverDetails.RecoveryBufferSize = sessionAttributes.RecoveryBufferSize;

            var host = sessionAttributes.HttpProxyHost;
            var port = sessionAttributes.HttpProxyPort;
            var proxyAuthenticationHandler = sessionAttributes.HttpProxyAuth;
            // A proxy is set up only when a host is given and the port is zero or above. For
            // example, a host with port -1 gives no proxy. Inside this branch HttpProxyAuth is
            // used to create the challenge handler, so it must be non-null whenever a proxy is
            // configured.
            if (host != null && port >= 0)
            {
                var challengeHandler =
                    proxyAuthenticationHandler.CreateHandler(sessionAttributes);
                serverDetails.ProxyAttributes = new HttpProxyAttributes(host, port,
                    challengeHandler);
            }

            // The principal and credentials travel inside ConnectionDetails. The session's
            // Principal is read back from its Credentials.UserName at the end of Create.
            var connectionDetails = new ConnectionDetails(
                new V4Credentials(principal, credentials),
                serverDetails
            );

            // Conversation ids start from 0. The factory is passed to the session as well as used
            // here, so the session can create replacement sets later.
            var conversationSetFactory =
                new ClientSession.SessionConversationSetFactory(new ConversationIdGenerator(0));
            var conversations = conversationSetFactory.NewConversationSet();

            // The measurement watches this conversation set against MaximumQueueSize.
            // InternalSession re-targets it whenever it replaces the set.
            var conversationFlowMeasurement = new ConversationSetFlowMeasurement(
                conversations,
                sessionAttributes.MaximumQueueSize
            );

            // Flow control sleeps with a quadratic back-off and takes its readings from the
            // conversation measurement.
            var flowControlBuilder = new SleepingFlowControlBuilder(new QuadraticBackOffCalculator())
                .With(conversationFlowMeasurement);

            var reconnectionTimeout = sessionAttributes.ReconnectionTimeout;
            var providedReconnectionStrategy = sessionAttributes.ReconnectionStrategy;
            ClientSession.Reconnection.IReconnectionStrategy actualReconnectionStrategy;

            // An explicit strategy always wins. Without one, a positive reconnection timeout
            // selects the delayed strategy, and zero or a negative value selects the abort
            // strategy. For example, timeout 0 with no strategy gives abort.
            if(providedReconnectionStrategy != null) {
                actualReconnectionStrategy = providedReconnectionStrategy;
            }
            else if(reconnectionTimeout > 0) {
                actualReconnectionStrategy = ClientSession.Reconnection.ReconnectionStrategy.CreateDelayedStrategy();
            }
            else {
                actualReconnectionStrategy = ClientSession.Reconnection.ReconnectionStrategy.CreateAbortStrategy();
            }

            var sessionActivityMonitor = SessionActivityMonitor.Create(CONNECTION_ACTIVITY_MONITOR_FACTORY);

            // The reconnection timeout goes to both the TCP connection and the session. The
            // session receives the same conversation set, factory and measurement objects built
            // above.
            return new InternalSession(
                        new DiffusionClientTcpConnection(
                            connectionDetails,
                            flowControlBuilder,
                            reconnectionTimeout,
                            proposedProperties
                        ),
                        theSerializers,
                        serviceRegistry,
                        topicRouting,
                        reconnectionTimeout,
                        actualReconnectionStrategy,
                        sessionActivityMonitor,
                        conversations,
                        conversationSetFactory,
                        conversationFlowMeasurement
            ) { Principal = connectionDetails.Credentials.UserName };
        }

    }
}
