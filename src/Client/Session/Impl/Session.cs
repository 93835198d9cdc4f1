/*
 * Client session that wraps an internal session and exposes each client feature through a property
 * backed by a Lazy<T>, so a feature object and the registrations it needs are built only the first
 * time that property is read. The constructor stores the shared dependencies, sets up every
 * factory, and then subscribes to the internal session's state changes and error notifications.
 * These are raised again as StateChanged and ErrorNotified, with this Session as the sender.
 * Identity, principal, state and Close all delegate to the internal session.
 */
using System;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Features.Impl;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Internal.Streams;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.TopicDetails.Details;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Session.Impl
{
	/// <summary>
	/// Defines a NET Diffusion session.
	/// </summary>
	/// <remarks>
	/// Each session object represents an ongoing conversation between the
	/// client and a Diffusion server.
	/// </remarks>
	internal class Session : ISession
	{
		private readonly IServiceRegistry theServiceRegistry;
		private readonly ITopicSelectorParser theTopicSelectorParser;
		/// <summary>
		/// Each Lazy field uses the default Lazy&lt;T&gt;(Func&lt;T&gt;) constructor, which is
		/// ExecutionAndPublication mode. Concurrent first reads therefore build only one feature
		/// instance, and if the factory throws, the same exception is rethrown on every later read.
		/// </summary>
		private readonly Lazy<ITopics> topicsFeature;
		private readonly Lazy<IPings> pingsFeature;
		private readonly Lazy<ITopicControl> topicControlFeature;
		private readonly Lazy<ISubscriptionControl> subscriptionControlFeature;
		private readonly Lazy<IAuthenticationControl> authenticationControlFeature;
		private readonly Lazy<EvteNex.ClientInterface.Client.Features.Control.Clients.ISystemAuthenticationControl> systemAuthenticationControlFeature;
		private readonly Lazy<EvteNex.ClientInterface.Client.Features.ISecurity> securityFeature;
		private readonly Lazy<ITopicUpdateControl> topicUpdateControlFeature;
		private readonly Lazy<EvteNex.ClientInterface.Client.Features.IMessaging> messagingFeature;
		private readonly Lazy<EvteNex.ClientInterface.Client.Features.Control.Topics.IMessagingControl> messagingControlFeature;
		private readonly Lazy<EvteNex.ClientInterface.Client.Features.Control.Clients.IClientControl> clientControlFeature;
		private readonly Lazy<EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl.ISecurityControl> securityControlFeature;
		private readonly Lazy<ITimeSeries> timeSeries;
		private readonly Lazy<EvteNex.ClientInterface.Client.Features.Control.Topics.ITopicNotifications> topicNotifications;

		/// <summary>
		/// These read the internal session on every access, so they report its current values
		/// rather than a snapshot taken at construction.
		/// </summary>
		public ISessionId SessionId => InternalSession.SessionId;
		public string Principal => InternalSession.Principal;
		public ISessionAttributes Attributes { get; }
		public SessionState State => InternalSession.State;

		/// <summary>
		/// Only the constructor assigns this, so the factories that read InternalSession and those
		/// that captured the internalSession parameter get the same object.
		/// </summary>
		private IInternalSession InternalSession { get; set; }
        /// <summary>
        /// Raised from the listener and error handler attached at the end of the constructor;
        /// nothing here raises them directly.
        /// </summary>
        public event EventHandler<SessionListenerEventArgs> StateChanged;
        public event EventHandler<SessionErrorHandlerEventArgs> ErrorNotified;

        public ITimeSeries TimeSeries => timeSeries.Value;

		public EvteNex.ClientInterface.Client.Features.Control.Topics.ITopicNotifications TopicNotifications => topicNotifications.Value;

		public ITopics Topics => topicsFeature.Value;

		public IPings Ping => pingsFeature.Value;

		public ITopicControl TopicControl => topicControlFeature.Value;

		public ISubscriptionControl SubscriptionControl => subscriptionControlFeature.Value;

		public IAuthenticationControl AuthenticationControl => authenticationControlFeature.Value;

		public EvteNex.ClientInterface.Client.Features.Control.Clients.ISystemAuthenticationControl SystemAuthenticationControl => systemAuthenticationControlFeature.Value;

		public EvteNex.ClientInterface.Client.Features.ISecurity Security => securityFeature.Value;

		public ITopicUpdateControl TopicUpdateControl => topicUpdateControlFeature.Value;

		public EvteNex.ClientInterface.Client.Features.IMessaging Messaging => messagingFeature.Value;

		public EvteNex.ClientInterface.Client.Features.Control.Topics.IMessagingControl MessagingControl => messagingControlFeature.Value;

		public EvteNex.ClientInterface.Client.Features.Control.Clients.IClientControl ClientControl => clientControlFeature.Value;

		public EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl.ISecurityControl SecurityControl => securityControlFeature.Value;
		
		/// <summary>
		/// Instantiates a new <see cref="Session"/>.
		/// </summary>
		/// <param name="internalSession"><see cref="IInternalSession"/>.</param>
		/// <param name="serviceRegistry"><see cref="IServiceRegistry"/>.</param>
		/// <param name="sessionAttributes">Session attributes.</param>
		/// <param name="dataTypes">DataTypes.</param>
		/// <param name="topicRouting"><see cref="ITopicRouting"/>.</param>
		/// <param name="messageRouting"><see cref="IMessageRouting"/>.</param>
		/// <param name="valueCache"><see cref="ITopicUpdateValueCache"/>.</param>
		/// <param name="topicSelectorParser"><see cref="ITopicSelectorParser"/>.</param>
		/// <param name="requestStreams"><see cref="RequestStreamRegistry"/></param>
		/// <param name="messageStreams"><see cref="MessageStreamRegistry"/></param>
		public Session(
			IInternalSession internalSession,
			IServiceRegistry serviceRegistry,
			ISessionAttributes sessionAttributes,
			IDataTypes dataTypes,
			ITopicRouting topicRouting,
			IMessageRouting messageRouting,
			ITopicUpdateValueCache valueCache,
			ITopicSelectorParser topicSelectorParser,
			RequestStreamRegistry requestStreams,
			MessageStreamRegistry messageStreams)
		{
        	// These assignments must come before the listener is added, because the factories read
        	// InternalSession, theServiceRegistry and theTopicSelectorParser when they first run.
        	Attributes = sessionAttributes;
			InternalSession = internalSession;
			theServiceRegistry = serviceRegistry;
			theTopicSelectorParser = topicSelectorParser;

			// The lambda captures the constructor parameters, so topicRouting and the other
			// non-field dependencies stay reachable for as long as the factory has not run.
			topicsFeature = new Lazy<ITopics>(
				() => new Features.TopicsFeature(this,
					internalSession,
					theTopicSelectorParser,
					topicRouting));

			pingsFeature = new Lazy<IPings>(() =>
                new Pings(this,
                    InternalSession));

			// The MetadataFactory, TopicDetailsBuilderFactory and the three registration objects
			// are created inside the factory. They exist only once TopicControl is first read, and
			// belong to that single TopicControl instance.
			topicControlFeature = new Lazy<ITopicControl>(
				() => new Features.Control.Topics.TopicControl(
					this,
					InternalSession,
					theTopicSelectorParser,
					new Content.Metadata.Record.MetadataFactory(),
					new TopicDetailsBuilderFactory(),
					new MissingTopicHandlerRegistration(
						InternalSession,
						theServiceRegistry),
					new TopicEventListenerRegistration(
						InternalSession,
						serviceRegistry),
					new Features.Impl.SessionWillRegistration(InternalSession)));

			subscriptionControlFeature = new Lazy<ISubscriptionControl>(() =>
				new Features.Control.Clients.SubscriptionControl(
					this,
					InternalSession,
					theTopicSelectorParser,
					new RoutingSubscriptionHandlerRegistration(
						InternalSession,
						theServiceRegistry)));

			authenticationControlFeature = new Lazy<IAuthenticationControl>(() =>
                new Features.Control.Clients.AuthenticationControl(
                    this,
                    InternalSession,
                    new AuthenticationHandlerRegistration(
                        InternalSession,
                        theServiceRegistry)));

			systemAuthenticationControlFeature = new Lazy<EvteNex.ClientInterface.Client.Features.Control.Clients.ISystemAuthenticationControl>(() => new EvteNex.ClientInterface.Client.Features.Impl.SystemAuthenticationControl(this, InternalSession));

			securityFeature = new Lazy<EvteNex.ClientInterface.Client.Features.ISecurity>(() => new EvteNex.ClientInterface.Client.Features.Impl.Security(this, InternalSession));

			// UpdateSourceRegistration and TopicUpdateControl get the same dataTypes and
			// valueCache instances, so update sources and the control read and write one shared
			// value cache.
			topicUpdateControlFeature = new Lazy<ITopicUpdateControl>(() =>
				new Features.Control.Clients.TopicUpdateControl(
					this,
					InternalSession,
					new UpdateSourceRegistration(
						InternalSession,
						theServiceRegistry,
						dataTypes,
						valueCache,
						topicSelectorParser),
					dataTypes,
					valueCache,
					theTopicSelectorParser));

			messagingFeature = new Lazy<EvteNex.ClientInterface.Client.Features.IMessaging>(
				() => new Features.Impl.Messaging(
					this,
					InternalSession,
					theTopicSelectorParser, 
					messageRouting,
					dataTypes,
					requestStreams,
					messageStreams));

			// Message receivers, request receivers and the filter response listener each get their
			// own registration object, all tied to the same internal session and service registry.
			messagingControlFeature = new Lazy<EvteNex.ClientInterface.Client.Features.Control.Topics.IMessagingControl>(
				() => new EvteNex.ClientInterface.Client.Features.Impl.MessagingControl(
					this,
					InternalSession, 
					new MessageReceiverRegistration(
						InternalSession,
						theServiceRegistry),
					new RequestReceiverRegistration(
						dataTypes,
						InternalSession,
						theServiceRegistry),
					new FilterResponseListener(
						InternalSession,
						dataTypes,
						theServiceRegistry)));

			clientControlFeature = new Lazy<EvteNex.ClientInterface.Client.Features.Control.Clients.IClientControl>(
				() => new EvteNex.ClientInterface.Client.Features.Impl.ClientControl(
					this,
					InternalSession,
					new QueueEventHandlerRegistration(
						InternalSession,
						theServiceRegistry),
					new SessionPropertiesRegistration(
						InternalSession,
						theServiceRegistry)));

			securityControlFeature = new Lazy<ISecurityControl>(() =>
				new Features.Control.Clients.SecurityControl.SecurityControl(
					this,
					InternalSession));

			timeSeries = new Lazy<ITimeSeries>(() =>
				new Features.TimeSeries.TimeSeriesFeature(
					this,
					internalSession,
					dataTypes));

			// The notification listener registration is given the topic selector parser, and the
			// other feature factories get the same parser.
			topicNotifications = new Lazy<EvteNex.ClientInterface.Client.Features.Control.Topics.ITopicNotifications>(() => new TopicNotifications( this, internalSession, new TopicNotificationListenerRegistration(internalSession, theServiceRegistry, topicSelectorParser)));

			// Registration comes last so that no state change or error can be forwarded before
			// every feature factory is in place. The listener holds a delegate to this instance,
			// so the internal session keeps this Session reachable.
			internalSession.AddListener(new SessionListener(OnStateChanged));
			internalSession.ErrorNotified += OnErrorNotified;
		}

		/// <summary>
		/// Only the internal session is told to close; any state change that results comes back
		/// through the listener registered in the constructor.
		/// </summary>
		public void Close()
		{
			InternalSession.Close();
		}

        private void OnStateChanged(SessionState oldState, SessionState newState)
        {
            // The null-conditional call reads the event once, so a subscriber that unsubscribes
            // between the check and the call cannot cause a NullReferenceException. With no
            // subscribers, nothing is raised.
            StateChanged?.Invoke(this, new SessionListenerEventArgs(this, oldState, newState));
        }

        private void OnErrorNotified(ISessionError error)
        {
            // The error is wrapped unchanged in the event arguments; with no subscribers it is
            // dropped.
            ErrorNotified?.Invoke(this, new SessionErrorHandlerEventArgs(error));
        }

        /// <summary>
        /// A <see cref="IInternalSessionListener"/> that passes on session state changes to a session.
        /// </summary>
        private sealed class SessionListener : IInternalSessionListener
        {
            /// <summary>
            /// Gets notified when the state of the session changes.
            /// </summary>
            private readonly Action<SessionState, SessionState> onStateChanged;

            /// <summary>
            /// The delegate is stored as given; a null delegate is allowed, because OnSessionEvent
            /// skips the call.
            /// </summary>
            public SessionListener(Action<SessionState, SessionState> onStateChanged)
            {
                this.onStateChanged = onStateChanged;
            }

            /// <summary>
            /// The internal session argument is ignored, so subscribers see the public Session as
            /// the source rather than the internal one. For example, a change from one state to
            /// another is forwarded as just the pair (old, new).
            /// </summary>
            public void OnSessionEvent(
                IInternalSession session,
                SessionState oldState,
                SessionState newState)
            {
                onStateChanged?.Invoke(oldState, newState);
            }
        }
	}
}
