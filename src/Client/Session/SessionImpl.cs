using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Features.Impl;
using EvteNex.ClientInterface.Client.Features.Metrics;
using EvteNex.ClientInterface.Client.Features.RemoteServers;
using EvteNex.ClientInterface.Client.Features.SessionTrees;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Internal.Streams;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Session.Locks;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// Implementation of <see cref="ISession"/> connector.
    /// </summary>
    internal sealed class SessionImpl : ISession
    {
        /// <summary>
        /// The Topics feature.
        /// </summary>
        private readonly System.Lazy<ITopics> topicsFeature;

        /// <summary>
        /// The pings feature.
        /// </summary>
        private readonly System.Lazy<IPings> pingsFeature;

        /// <summary>
        /// The Topic Control feature.
        /// </summary>
        private readonly System.Lazy<ITopicControl> topicControlFeature;

        /// <summary>
        /// The Subscription Control feature.
        /// </summary>
        private readonly System.Lazy<ISubscriptionControl> subscriptionControlFeature;

        /// <summary>
        /// The Authentication feature.
        /// </summary>
        private readonly System.Lazy<IAuthenticationControl> authenticationControlFeature;

        /// <summary>
        /// The System Authentication feature.
        /// </summary>
        private readonly System.Lazy<ISystemAuthenticationControl> systemAuthenticationControlFeature;

        /// <summary>
        /// The Security feature.
        /// </summary>
        private readonly System.Lazy<ISecurity> securityFeature;

        /// <summary>
        /// The Messaging feature.
        /// </summary>
        private readonly EvteNex.ClientInterface.Client.Features.Impl.Messaging messaging;

        /// <summary>
        /// The Messaging feature.
        /// </summary>
        private readonly System.Lazy<IMessaging> messagingFeature;

        /// <summary>
        /// The Client Control feature.
        /// </summary>
        private readonly System.Lazy<IClientControl> clientControlFeature;

        /// <summary>
        /// The Security Control feature.
        /// </summary>
        private readonly System.Lazy<ISecurityControl> securityControlFeature;

        /// <summary>
        /// The Time series feature.
        /// </summary>
        private readonly System.Lazy<ITimeSeries> timeSeries;

        /// <summary>
        /// The Topic Notifications feature.
        /// </summary>
        private readonly System.Lazy<ITopicNotifications> topicNotifications;

        /// <summary>
        /// The Remote Servers feature.
        /// </summary>
        private readonly System.Lazy<IRemoteServers> remoteServers;

        /// <summary>
        /// The SessionTrees feature.
        /// </summary>
        private readonly System.Lazy<ISessionTrees> sessionTrees;

        /// <summary>
        /// The Metrics feature.
        /// </summary>
        private readonly System.Lazy<IMetrics> metrics;

        /// <summary>
        /// The session locks.
        /// </summary>
        private readonly SessionLocks sessionLocks;

        /// <summary>
        /// The service locator: Get Session Properties service.
        /// </summary>
        private readonly IServiceReference getSessionPropertiesService;

        /// <summary>
        /// The service registry.
        /// </summary>
        private readonly IServiceRegistry theServiceRegistry;

        /// <summary>
        /// The Topic Selector parser.
        /// </summary>
        private readonly ITopicSelectorParser theTopicSelectorParser;

        /// <summary>
        /// Topics, topic views and topic update all come from the same lazily created feature
        /// object.
        /// </summary>
        public ITopics Topics => topicsFeature.Value;
        public ITopicViews TopicViews => topicsFeature.Value;
        public ITopicUpdate TopicUpdate => topicsFeature.Value;
        public IPings Ping => pingsFeature.Value;
        public ITopicControl TopicControl => topicControlFeature.Value;
        public ISubscriptionControl SubscriptionControl => subscriptionControlFeature.Value;
        public IAuthenticationControl AuthenticationControl => authenticationControlFeature.Value;
        public ISystemAuthenticationControl SystemAuthenticationControl => systemAuthenticationControlFeature.Value;
        public ISecurity Security => securityFeature.Value;
        public IMessaging Messaging => messagingFeature.Value;
        public IClientControl ClientControl => clientControlFeature.Value;
        public ISecurityControl SecurityControl => securityControlFeature.Value;
        public ITimeSeries TimeSeries => timeSeries.Value;
        public ITopicNotifications TopicNotifications => topicNotifications.Value;
        public IRemoteServers RemoteServers => remoteServers.Value;
        public ISessionTrees SessionTrees => sessionTrees.Value;
        public IMetrics Metrics => metrics.Value;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="internalSession">The combined session.</param>
        /// <param name="serviceRegistry">The service registry.</param>
        /// <param name="attributes">The session attributes.</param>
        /// <param name="dataTypes">The data type registry.</param>
        /// <param name="topicRouting">The topic routing.</param>
        /// <param name="topicSelectorParser">The topic selector parser.</param>
        /// <param name="requestStreams">The (incoming) request streams.</param>
        public SessionImpl(IInternalSession internalSession,
            IServiceRegistry serviceRegistry,
            ISessionAttributes attributes,
            EvteNex.ClientInterface.Data.IDataTypes dataTypes,
            ITopicRouting topicRouting,
            ITopicSelectorParser topicSelectorParser,
            RequestStreamRegistry requestStreams)
        {
            Attributes = attributes;
            InternalSession = internalSession;
            theServiceRegistry = serviceRegistry;
            theTopicSelectorParser = topicSelectorParser;

            // Each feature is created on first access through its property, and Lazy makes that
            // creation thread-safe by default.
            topicsFeature = new System.Lazy<ITopics>(() => new EvteNex.ClientInterface.Topics.TopicsFeature(
                    this,
                    internalSession,
                    theTopicSelectorParser,
                    topicRouting,
                    dataTypes));

            // The lambdas read the InternalSession property, which is set above, so it must be
            // assigned before any feature is first accessed.
            pingsFeature = new System.Lazy<IPings>(() => new Pings(this, InternalSession));

            topicControlFeature = new System.Lazy<ITopicControl>(() => new EvteNex.ClientInterface.Topics.Control.TopicControlFeature(
                    this,
                    InternalSession,
                    theTopicSelectorParser,
                    new MissingTopicHandlerRegistration(InternalSession, theServiceRegistry)));

            subscriptionControlFeature = new System.Lazy<ISubscriptionControl>(() => new EvteNex.ClientInterface.Subscription.SubscriptionControlFeature(
                    this,
                    InternalSession,
                    theTopicSelectorParser));

            authenticationControlFeature = new System.Lazy<IAuthenticationControl>(() => new EvteNex.ClientInterface.Authentication.AuthenticationControlFeature(
                    this,
                    InternalSession,
                    theServiceRegistry));

            systemAuthenticationControlFeature = new System.Lazy<ISystemAuthenticationControl>(() => new EvteNex.ClientInterface.Authentication.SystemAuthenticationControlFeature(
                    this,
                    InternalSession));

            securityFeature = new System.Lazy<ISecurity>(() => new EvteNex.ClientInterface.Security.SecurityFeature(this, InternalSession));

            // Messaging is created eagerly, unlike the other features; the lazy wrapper below only
            // returns this existing instance.
            messaging = new EvteNex.ClientInterface.Client.Features.Impl.Messaging(
                    this,
                    InternalSession,
                    dataTypes,
                    requestStreams,
                    new RequestReceiverRegistration(dataTypes, InternalSession, theServiceRegistry),
                    new FilterResponseListener(InternalSession, dataTypes, theServiceRegistry));
            messagingFeature = new System.Lazy<IMessaging>(() => messaging);

            clientControlFeature = new System.Lazy<IClientControl>(() => new EvteNex.ClientInterface.Client.Features.Impl.ClientControl(
                    this,
                    InternalSession,
                    new QueueEventHandlerRegistration(InternalSession, theServiceRegistry),
                    new SessionPropertiesRegistration(InternalSession, theServiceRegistry)));

            securityControlFeature = new System.Lazy<ISecurityControl>(() => new EvteNex.ClientInterface.Security.SecurityControlFeature(
                    this,
                    InternalSession));

            timeSeries = new System.Lazy<ITimeSeries>(() => new TimeSeriesFeature(
                    this,
                    internalSession,
                    dataTypes));

            topicNotifications = new System.Lazy<ITopicNotifications>(() => new EvteNex.ClientInterface.Topics.Notifications.TopicNotificationsFeature(
                    this,
                    internalSession,
                    new EvteNex.ClientInterface.Topics.Notifications.TopicNotificationListenerRegistration(internalSession, theServiceRegistry, topicSelectorParser)));

            remoteServers = new System.Lazy<IRemoteServers>(() => new EvteNex.ClientInterface.Client.Features.RemoteServers.RemoteServers(this, internalSession));

            sessionTrees = new System.Lazy<ISessionTrees>(() => new EvteNex.ClientInterface.Client.Features.SessionTrees.SessionTrees(this, internalSession));

            metrics = new System.Lazy<IMetrics>(() => new EvteNex.ClientInterface.Client.Features.Metrics.Metrics(this, internalSession));

            // Session locks are created eagerly and every LockAsync overload delegates to them.
            sessionLocks = new SessionLocks(internalSession);

            // Listeners are attached only after all fields are assigned, so a state change or
            // error raised at once finds the session fully built.
            internalSession.AddListener(new SessionListener(OnStateChanged));
            internalSession.ErrorNotified += OnErrorNotified;

            // The service is obtained once here and reused for every properties request.
            getSessionPropertiesService = internalSession.ServiceLocator.ObtainService(StandardServices.GET_OWN_SESSION_PROPERTIES);
        }

        /// <summary>
        /// Attempt to acquire a named lock on the server.
        /// </summary>
        /// <param name="lockName">The name of the lock.</param>
        /// <returns>A task to return a <see cref="ISessionLock"/> representing the acquisition attempt.</returns>
        public Task<ISessionLock> LockAsync(string lockName)
        {
            // The overloads without a scope use the unordered session lock scope.
            return LockAsync(lockName, SessionLockScope.UNORDERED_SESSION_LOCK_SCOPE, CancellationToken.None);
        }

        /// <summary>
        /// Attempt to acquire a named lock on the server.
        /// </summary>
        /// <param name="lockName">The name of the lock.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task to return a <see cref="ISessionLock"/> representing the acquisition attempt.</returns>
        public Task<ISessionLock> LockAsync(string lockName, CancellationToken cancellationToken)
        {
            return LockAsync(lockName, SessionLockScope.UNORDERED_SESSION_LOCK_SCOPE, cancellationToken);
        }

        /// <summary>
        /// Attempt to acquire a named lock on the server.
        /// </summary>
        /// <param name="lockName">The name of the lock.</param>
        /// <param name="scope">The scope of the lock.</param>
        /// <returns>A task to return a <see cref="ISessionLock"/> representing the acquisition attempt.</returns>
        public Task<ISessionLock> LockAsync(string lockName, SessionLockScope scope)
        {
            return LockAsync(lockName, scope, CancellationToken.None);
        }

        /// <summary>
        /// Attempt to acquire a named lock on the server.
        /// </summary>
        /// <param name="lockName">The name of the lock.</param>
        /// <param name="scope">The scope of the lock.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task to return a <see cref="ISessionLock"/> representing the acquisition attempt.</returns>
        public Task<ISessionLock> LockAsync(string lockName, SessionLockScope scope, CancellationToken cancellationToken)
        {
            return sessionLocks.LockAsync(lockName, scope, cancellationToken);
        }

        /// <summary>
        /// Gets the attached session's properties.
        /// </summary>
        /// <returns>a <see cref="Task{TResult}"/> which will produce the session properties</returns>
        public Task<IReadOnlyDictionary<string, string>> GetSessionPropertiesAsync()
        {
            return GetSessionPropertiesAsync(CancellationToken.None);
        }

        /// <summary>
        /// Gets the attached session's properties.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>a <see cref="Task{TResult}"/> which will produce the session properties</returns>
        public async Task<IReadOnlyDictionary<string, string>> GetSessionPropertiesAsync(CancellationToken cancellationToken)
        {
            // The request carries no payload; a null value is sent.
            var result = await getSessionPropertiesService.SendRequestAsync<GetSessionPropertiesResult>(null, cancellationToken).ConfigureAwait(false);
            return result.Properties;
        }

        public event System.EventHandler<SessionListenerEventArgs> StateChanged;
        public event System.EventHandler<SessionErrorHandlerEventArgs> ErrorNotified;

        public ISessionId SessionId => InternalSession.SessionId;
        public string Principal => InternalSession.Principal;
        public ISessionAttributes Attributes { get; private set; }
        public SessionState State => InternalSession.State;

        /// <summary>
        /// The internal combined session.
        /// </summary>
        private IInternalSession InternalSession { get; set; }

        public void Close()
        {
            InternalSession.Close();
        }

        /// <summary>
        /// Handle session state changes from the internal session.
        /// </summary>
        /// <param name="oldState">The previous session state.</param>
        /// <param name="newState">The session state after the event.</param>
        private void OnStateChanged(SessionState oldState, SessionState newState)
        {
            // Events are raised with this session as sender, not the internal session; with no
            // subscribers nothing is raised.
            StateChanged?.Invoke(this, new SessionListenerEventArgs(this, oldState, newState));
        }

        private void OnErrorNotified(ISessionError error)
        {
            ErrorNotified?.Invoke(this, new SessionErrorHandlerEventArgs(error));
        }
    }
}
