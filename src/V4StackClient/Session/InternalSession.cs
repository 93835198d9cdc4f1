/*
 * Runs one client session over a connection. It tracks the session state with lock-free
 * compare-and-swap transitions and tells the listeners of each transition. It routes incoming
 * topic messages to topic routing and service messages to the service adapter. Connect must run
 * after construction: it attaches the connection callbacks, connects and moves the session to
 * CONNECTED_ACTIVE. Connection errors either start a reconnection through the reconnection adapter
 * or close the session as failed. The listener list and the state are both replaced atomically, so
 * they can be read without locks while other threads update them.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Session.Reconnection;
using EvteNex.ClientInterface.Collections.Immutable;
using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Connection.Activity.Monitor;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.FlowControl;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Messaging.Service;
using EvteNex.ClientInterface.Messaging.Topic;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Connection.Connectors;
using EvteNex.DiffusionCore.ExtensionMethods;
using EvteNex.DiffusionCore.Serialization;
using ClientSession = EvteNex.ClientInterface.Client.Session;
using IClientSession = EvteNex.ClientInterface.Client.Session.ISession;
using IInternalSession = EvteNex.ClientInterface.V4StackClient.Session.IInternalSession;

namespace EvteNex.ClientInterface.V4StackClient.Session {
    internal sealed class InternalSession : IInternalSession {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        private readonly IClientConnection connection;
        private readonly IServiceAdapter serviceAdapter;
        private readonly ITopicRouting topicRouting;
        private readonly ISessionActivityMonitor sessionActivityMonitor;
        private readonly ReconnectionAdapter reconnectionAdapter;
        /// <summary>
        /// Creates the fresh conversation sets that replace the current one after a reconnection
        /// with message loss.
        /// </summary>
        private readonly SessionConversationSetFactory conversationSetFactory;
        /// <remarks>
        /// When a new conversation set is created for a new connection, the underlying values being measured by the
        /// flow control measurement need to be changed.
        /// </remarks>
        private readonly ConversationSetFlowMeasurement conversationFlowMeasurement;

        /// <summary><para type="atomic" /><para type="immutable" /></summary>
        private IImmutableList<IInternalSessionListener> listeners = ImmutableList.Create<IInternalSessionListener>();
        /// <summary><para type="atomic" /></summary>
        private volatile ClientSession.SessionState sessionState = ClientSession.SessionState.CONNECTING;
        /// <summary><para type="volatile" /></summary>
        private volatile Thread reconnectionThread;

        /// <summary>
        /// Assigned by the session factory from the credentials' user name after construction.
        /// </summary>
        public string Principal { get; set; }
        public IServiceLocator ServiceLocator { get; }
        /// <summary>
        /// Refreshed by OnSuccess from the connection's last response, so it follows the latest
        /// connect.
        /// </summary>
        public IInternalSessionId SessionId { get; private set; }
        /// <summary><para type="volatile" /></summary>
        public IConversationSet Conversations { get; private set; }
        public ClientSession.SessionState State => sessionState;

        /// <summary>
        /// Raised only by the public OnError(ISessionError). Connection failures go to the private
        /// overload.
        /// </summary>
        public event Action<ClientSession.ISessionError> ErrorNotified;

        public InternalSession(
            IClientConnection connection,
            ISerializationContext serializers,
            IServiceRegistry serviceRegistry,
            ITopicRouting topicRouting,
            int reconnectionTimeout,
            IReconnectionStrategy reconnectionStrategy,
            ISessionActivityMonitor sessionActivityMonitor,
            IConversationSet conversations,
            SessionConversationSetFactory conversationSetFactory,
            ConversationSetFlowMeasurement conversationFlowMeasurement
        ) {
            Conversations = conversations;

            this.connection = connection;
            this.topicRouting = topicRouting;
            this.sessionActivityMonitor = sessionActivityMonitor;
            this.conversationSetFactory = conversationSetFactory;
            this.conversationFlowMeasurement = conversationFlowMeasurement;

            // The service adapter must exist before the service locator, which takes it as an
            // argument.
            serviceAdapter = new ServiceAdapter(this, connection, serializers);
            ServiceLocator = new ServiceLocator(this, serviceAdapter, serializers);

            // Each service added to the registry is then registered with this session's service
            // adapter.
            serviceRegistry.AddListener(
                ServiceRegistry.CreateListener(
                    (definition, service) => serviceAdapter.AddService(definition, service)
                )
            );

            // The first listener, when it fires, discards pending conversations with
            // SessionClosedException and detaches the connection callbacks by passing nulls. It
            // reads Conversations when it runs, so it reaches whichever set is current at that
            // moment, including a replacement set.
            listeners = listeners.With(
                new ClosedSessionListener(
                    () => {
                        LOG.Debug("Discarding open conversations because of session close.");
                        Conversations.DiscardAll(new ClientSession.SessionClosedException());
                        connection.SetEvents(null, null, null);
                    }
                )
            );
            // The adapter gets the public SetState, which refuses to leave a closed state, plus a
            // state reader and OnSuccess, the same post-connect step that Connect runs.
            reconnectionAdapter = new ReconnectionAdapter(
                reconnectionStrategy,
                reconnectionTimeout,
                connection,
                SetState,
                () => sessionState,
                OnSuccess
            );
        }

        public void Connect() {
            const string errorMessagePrefix = "Connection failed";

            // Callbacks are attached before connecting, so messages, aborts or errors that arrive
            // during the handshake reach this session.
            connection.SetEvents(OnMessage, OnAbort, OnError);

            try {
                connection.Connect();
            }
            catch(Exception e) {
                LOG.Error(e, "{0}: {1}", errorMessagePrefix, e.Message);

                // The connection is disposed only if this call wins the move to CLOSE_FAILED. If
                // the session was already closed, for example by a concurrent Close, it is left
                // alone.
                if(SetState(ClientSession.SessionState.CLOSE_FAILED)) {
                    connection.SafeDispose();
                }

                // Exceptions are mapped as follows. SessionClosedException is rethrown unchanged.
                // IOException, or a SocketException directly or as the inner exception, becomes a
                // transient establishment error. Anything else is wrapped as
                // SessionClosedException with the "Connection failed: message." text.
                if(e is ClientSession.SessionClosedException) {
                    throw;   // Already handled, just forward the exception.
                }
                else if(e is System.IO.IOException || e is SocketException || e.InnerException is SocketException) {
                    throw new ClientSession.SessionEstablishmentTransientException(e);
                }
                else {
                    throw new ClientSession.SessionClosedException($"{errorMessagePrefix}: {e.Message}.", e);
                }
            }

            // OnSuccess runs before the move to active, so SessionId and the activity monitor are
            // ready before listeners see CONNECTED_ACTIVE.
            OnSuccess();

            // The transition fails if the session closed meanwhile, or if it is already
            // CONNECTED_ACTIVE, because an unchanged state counts as a failure. In either case the
            // new connection is disposed.
            if(!SetState(ClientSession.SessionState.CONNECTED_ACTIVE)) {
                connection.SafeDispose();
            }
        }

        private void OnSuccess() {
            // After a reconnection that lost messages, pending conversations fail with
            // SessionClosedException and move to a fresh set, and topic routing is told that every
            // topic was unsubscribed.
            if(connection.LastResponse.ResponseCode == ResponseCode.RECONNECTED_WITH_MESSAGE_LOSS) {
                ReplaceConversationSet(new ClientSession.SessionClosedException());
                topicRouting.NotifyUnsubscriptionOfAllTopics();
            }
            sessionActivityMonitor.OnNewConnection(connection);
            SessionId = connection.LastResponse.SessionIdentifier;
        }

        public void Connect(IClientSession session, ClientSession.ISessionOpenCallback callback) {
            // The adapter passes the plain callback as the context and forwards to its no-context
            // OnOpened or OnError.
            Connect(session, callback, new SessionOpenContextCallbackAdapter());
        }
        public void Connect<TContext>(
            IClientSession session,
            TContext context,
            ClientSession.ISessionOpenContextCallback<TContext> callback
        ) {
            // Connect runs on a thread-pool task that is not awaited, so this returns at once. Any
            // non-fatal exception is reported as ACCESS_DENIED whatever its cause, including one
            // thrown by OnOpened itself.
            Task.Run(
                () => {
                    try {
                        Connect();
                        callback.OnOpened(context, session);
                    }
#pragma warning disable 618 // don't complain about Exception being fatal
                    catch(Exception e) when(!e.IsFatal()) {
#pragma warning restore 618
                        callback.OnError(context, ErrorReason.ACCESS_DENIED);
                    }
                }
            );
        }

        /// <remarks>This effectively obsoletes the no-args OnOpened(ISession)/OnError()</remarks>
        private sealed class SessionOpenContextCallbackAdapter
            : ClientSession.ISessionOpenContextCallback<ClientSession.ISessionOpenCallback>
        {
            public void OnError(ClientSession.ISessionOpenCallback context, ErrorReason errorReason) {
                context.OnError(errorReason);
            }

            public void OnOpened(ClientSession.ISessionOpenCallback context, IClientSession session) {
                context.OnOpened(session);
            }
        }

        /// <summary>
        /// Copy-on-write update: read the current immutable list, build a new one and
        /// compare-and-swap it in. If another thread swapped first, spin and retry from the newer
        /// list, so no concurrent add or remove is lost.
        /// </summary>
        public void AddListener(IInternalSessionListener listener) {
            var wait = new SpinWait();

            while(true) {
                var oldListeners = listeners;
                var newListeners = oldListeners.With(listener);
                if(Interlocked.CompareExchange(ref listeners, newListeners, oldListeners) == oldListeners) {
                    return;
                }
                wait.SpinOnce();
            }
        }

        /// <summary>
        /// Same compare-and-swap retry loop as AddListener, but builds the new list with the
        /// listener removed.
        /// </summary>
        public void RemoveListener(IInternalSessionListener listener) {
            var wait = new SpinWait();

            while(true) {
                var oldListeners = listeners;
                var newListeners = oldListeners.Without(listener);
                if(Interlocked.CompareExchange(ref listeners, newListeners, oldListeners) == oldListeners) {
                    return;
                }
                wait.SpinOnce();
            }
        }

        public void OnSystemPing() {
            sessionActivityMonitor.OnSystemPing();
        }

        public void Close() {
            // Only the call that wins the move to CLOSED_BY_CLIENT goes on. Repeated calls, or
            // calls after any other closed state, do nothing.
            if(SetState(ClientSession.SessionState.CLOSED_BY_CLIENT)) {
                sessionActivityMonitor.OnConnectionClosed();

                // The reconnection thread is taken out atomically, so at most one caller
                // interrupts it.
                Interlocked.Exchange(ref reconnectionThread, null)?.Interrupt();
                connection.Close();
            }
        }

        public void OnError(ClientSession.ISessionError sessionError) {
            ErrorNotified?.Invoke(sessionError);
        }

        public override string ToString() => $"{nameof(InternalSession)} [{sessionState}, {connection}]";

        private void OnAbort() {
            sessionActivityMonitor.OnConnectionClosed();

            // The monitor is told about the closure either way. The connection is disposed only if
            // the session was not already closed.
            if(SetState(ClientSession.SessionState.CLOSED_BY_SERVER)) {
                connection.SafeDispose();
            }
        }

        private void OnError(Exception error, bool mayReconnect) {
            sessionActivityMonitor.OnConnectionClosed();

            // A null error means the remote host closed the connection.
            if(error == null) {
                LOG.Error(error, "The connection has been closed by the remote host.");
            } else {
                LOG.Error(error, "The connection has been closed: {0}", error.Message);
            }

            // Reconnection starts only when the error allows it and the session is
            // CONNECTED_ACTIVE. The new thread is stored and any previous one is interrupted.
            if(mayReconnect && State == ClientSession.SessionState.CONNECTED_ACTIVE) {
                var reconnectionThread = reconnectionAdapter.Reconnect();
                Interlocked.Exchange(ref this.reconnectionThread, reconnectionThread)?.Interrupt();
            } else {
                // Without reconnection, CLOSE_FAILED is set only from a state that is neither
                // closed nor recovering, so an error during recovery does not override the
                // recovery.
                if(SetState(old => !old.Closed && !old.Recovering, ClientSession.SessionState.CLOSE_FAILED)) {
                    connection.SafeDispose();
                }
            }
        }

        private void ReplaceConversationSet(Exception reason) {
            // The new set is published first, the measurement is re-pointed, and only then is the
            // old set discarded. Conversations started after the swap therefore land in the new
            // set.
            var previousConversations = Conversations;
            var conversations = conversationSetFactory.NewConversationSet();

            Conversations = conversations;

            conversationFlowMeasurement.SetConversationSetToMeasure(conversations);
            previousConversations.DiscardAll(reason);

            LOG.Debug("Replaced {0} with {1} because '{2}'", previousConversations, conversations, reason);
        }

        private void OnMessage(IMessage message) {
            LOG.Debug("{0} message from server: {1}.", this, message);

            try {
                // Measurement is switched off for this thread during dispatch, and the finally
                // block switches it back on even when dispatch throws.
                ConversationSetFlowMeasurement.DisableForThread();

                var topicMessage = message as TopicMessage;
                if(topicMessage != null) {
                    if(topicMessage.Type == MessageType.TOPIC_DELTA) {
                        topicRouting.NotifyDelta(this, topicMessage.TopicId, topicMessage.Body);
                    } else if(topicMessage.Type == MessageType.TOPIC_VALUE) {
                        topicRouting.NotifyValue(this, topicMessage.TopicId, topicMessage.Body);
                    } else {
                        // Topic messages other than delta or value are rejected.
                        throw new ParseMessageException($"Received a unknown topic message: {topicMessage}.");
                    }
                } else {
                    var serviceMessage = message as ServiceMessage;
                    if(serviceMessage != null) {
                        serviceAdapter.HandleServiceMessage(serviceMessage);
                    } else {
                        throw new ParseMessageException($"Unknown message type: {message.Type}.");
                    }
                }
            }
            catch(Exception e) when(!e.IsFatal() && Volatile.Read(ref sessionState).Closed) {

                // A failure is swallowed and logged only when it is non-fatal and the session is
                // already closed. Otherwise it propagates to the connection.
                LOG.Debug("{0} dropped message from server after close: {1}.", this, e.Message);
            }
            finally {
                ConversationSetFlowMeasurement.EnableForThread();
            }
        }

        private void InformListeners(ClientSession.SessionState oldState, ClientSession.SessionState newState) {
            // Iterates the immutable list read at the start, so a concurrent add or remove does
            // not change this notification.
            foreach(var listener in listeners) {
                listener.OnSessionEvent(this, oldState, newState);
            }
        }

        /// <summary>
        /// The public overload refuses to leave any closed state. For example, CLOSED_BY_SERVER to
        /// CONNECTED_ACTIVE returns false.
        /// </summary>
        public bool SetState(ClientSession.SessionState newState) =>
            SetState(old => !old.Closed, newState);

        private bool SetState(
            Predicate<ClientSession.SessionState> constraint,
            ClientSession.SessionState newState
        ) {
            var wait = new SpinWait();

            while(true) {
                var oldState = sessionState;
                // Returns false when the constraint rejects the current state or the state would
                // not change, so listeners never see a transition from a state to itself.
                if(!constraint(oldState) || oldState == newState) {
                    return false;
                }

                // On a successful swap the transition is logged and listeners run on the calling
                // thread. If another thread changed the state first, the loop re-checks the
                // constraint against the new state.
                var prevState = Interlocked.CompareExchange(ref sessionState, newState, oldState);
                if(prevState == oldState) {
                    LOG.Info("{0}: {1} -> {2}", this, prevState, newState);
                    InformListeners(prevState, newState);
                    return true;
                }
                wait.SpinOnce();
            }
        }
    }
}
