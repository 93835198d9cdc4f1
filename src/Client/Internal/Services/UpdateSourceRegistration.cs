/*
 * Registers update sources for topic paths and carries each one through its server-driven state
 * changes. RegisterUpdateSource opens a conversation whose StateResponseHandler owns the source,
 * then sends a registration request. The server's reply enters that conversation as a change from
 * INIT to the replied state. Later changes arrive through TopicSourceStateService, which the
 * constructor adds to the service registry and which routes each change by conversation ID. The
 * handler checks each change against its own state and calls the source's OnRegistered, OnActive,
 * OnStandby or OnClose; an ACTIVE source gets a fresh UpdateSourceUpdater. Registration.CloseAsync
 * deregisters and then feeds a CLOSED change into the same conversation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.CommandServices.Commands;
using EvteNex.ClientInterface.CommandServices.Sources;
using EvteNex.ClientInterface.CommandServices.Sources.Registration;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.V4StackClient.Session;
using NLog;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    /// <summary>
    /// See <see cref="IUpdateSourceRegistration"/> for a description.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class UpdateSourceRegistration : IUpdateSourceRegistration
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This service class has the job of notifying update source registrations about changes in state received
        /// from update source proxies.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private class TopicSourceStateService : IService
        {
            /// <summary>
            /// Handle a change in server mode for an update source.
            /// </summary>
            /// <param name="session">The session with which this instance will communicate.</param>
            /// <param name="command">The change list that describes the server mode change.</param>
            /// <param name="callback">Callback by which to respond to service requests.</param>
            public void OnRequest(IInternalSession session, object command, IServiceCallback callback)
            {
                // The cast assumes this service is registered only for UPDATE_SOURCE_STATE, which
                // the constructor does.
                var request = (UpdateSourceStateRequest)command;
                // The server request is acknowledged before the change is routed, so the handler's
                // work runs after the acknowledgement.
                callback.Respond(null);
                var change =
                    new StateChange(request.OldState, request.NewState);
                // RespondIfPresent is used so that a change for a conversation that no longer
                // exists has no effect here.
                session.Conversations.RespondIfPresent(
                    request.ConversationId,
                    change);
            }
        }

        /// <summary>
        /// A class to hold state changes.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private class StateChange
        {
            /// <summary>
            /// The old state.
            ///
            /// Checked by responders to ensure the client hasn't got a stale view on state.
            /// </summary>
            public UpdateSourceState OldState { get; private set; }

            /// <summary>
            /// The new state.
            /// </summary>
            public UpdateSourceState NewState { get; private set; }

            /// <summary>
            /// Carries the state the server believes the source was in next to the new state.
            /// StateResponseHandler rejects the change when OldState differs from its own current
            /// state.
            /// </summary>
            public StateChange(UpdateSourceState oldState, UpdateSourceState newState)
            {
                OldState = oldState;
                NewState = newState;
            }
        }

        /// <summary>
        /// Dummy event class for passing TopicSourceState to StateChanged events.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private class TopicSourceStateEventArgs : EventArgs
        {
            /// <summary>
            /// Gets the updated update source state.
            /// </summary>
            public UpdateSourceState State { get; private set; }

            /// <summary>
            /// Carries only the new state; Registration subscribes to these events to track the
            /// state it needs when closing.
            /// </summary>
            public TopicSourceStateEventArgs(UpdateSourceState state)
            {
                State = state;
            }
        }

        /// <summary>
        /// An IResponseHandler implementation that defines the handling of messages on a conversation between
        /// ClientRegistration and the server about a TopicSource.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private class StateResponseHandler : IResponseHandler
        {
            /// <summary>
            /// Gets the current update source state.
            /// Note that, until the registration associated with this StateResponseHandler has been notified at
            /// least once, the value returned by this method will be UpdateSourceState.INIT.
            /// </summary>
            private UpdateSourceState currentState = UpdateSourceState.INIT;

            /// <summary>
            /// The source receives every callback for topicPath, and exceptions it throws are
            /// logged instead of propagated.
            /// </summary>
            private readonly ITopicUpdateSource source;
            private readonly string topicPath;
            /// <summary>
            /// Both fields are set in OnOpen when the conversation opens, before any response
            /// reaches OnResponse.
            /// </summary>
            private ConversationId conversationId;
            private IRegistration registration;
            /// <summary>
            /// Starts as a no-op, so Cancel can always be called on the current updater without a
            /// null check. It is replaced by a real updater only while the state is ACTIVE.
            /// </summary>
            private ICancellable currentUpdater = new CancellableNone();
            private readonly UpdateSourceRegistration parent;

            /// <summary>
            /// Raised after currentState has been updated, so subscribers read the new state from
            /// the event arguments.
            /// </summary>
            public EventHandler<TopicSourceStateEventArgs> CURRENT_STATE_CHANGED;

            public StateResponseHandler(string topicPath, ITopicUpdateSource source, UpdateSourceRegistration parent)
            {
                this.topicPath = topicPath;
                this.source = source;
                this.parent = parent;
            }

            /// <summary>
            /// The Registration is built here and not on the first response. OnRegistered then
            /// receives it, and its state subscription is in place before any change is applied.
            /// </summary>
            public void OnOpen(ConversationId id)
            {
                conversationId = id;
                registration = new Registration(id, parent, this);
            }

            /// <summary>
            /// The current updater is canceled first, so later update calls through it report
            /// INVALID_UPDATER. After that, the error is passed to the source.
            /// </summary>
            public void OnDiscard(ConversationId id, Exception reason)
            {
                currentUpdater.Cancel();
                try
                {
                    source.OnError(topicPath, ErrorReasonUtilities.ExceptionToErrorReason(reason));
                }
                catch (Exception e)
                {
                    LOG.Error(
                        e,
                        "Handler {0} callback method threw an exception when closing or handling an error. {1}",
                        source, e.Message);
                }
            }

            /// <summary>
            /// Returning Active keeps the conversation open for further changes; only a CLOSED
            /// change returns Done.
            /// </summary>
            public ResponseResult OnResponse(ConversationId id, object change)
            {
                var sc = (StateChange)change;
                var oldState = sc.OldState;
                var newState = sc.NewState;

                // Example: the handler is still at INIT and receives StateChange(ACTIVE, CLOSED).
                // The states do not match, so the conversation is discarded with an
                // InvalidOperationException and none of the source's callbacks run.
                if (currentState != oldState)
                {
                    parent.Session.Conversations.Discard(
                        id,
                        new InvalidOperationException(
                            string.Format(
                                "Inconsistent server/client view of topic source state. Current state: {0}, expected: {1}",
                                currentState, oldState)));
                    return ResponseResult.Active;
                }

                // This must be in onResponse because we need to know the id of the conversation
                // in order to respond to onRequest events.
                if (currentState == UpdateSourceState.INIT)
                {
                    // OnRegistered runs only on the first consistent change, while the state is
                    // still INIT. If it throws, the conversation is discarded and a deregistration
                    // is sent. The state then stays INIT, and the outcome of the deregistration is
                    // only logged.
                    try
                    {
                        source.OnRegistered(topicPath, registration);
                    }
                    catch (Exception e)
                    {
                        LOG.Error(
                            e,
                            "Handler {0} callback method threw an exception when closing or handling an error. {1}",
                            source, e.Message);
                        parent.Session.Conversations.Discard(id, new Conversation.Conversation.RegisteredHandlerException(e));
                        parent.DeregistrationService
                              .SendRequestAsync<object>(
                                  new UpdateSourceDeregistrationRequest(id),
                                  CancellationToken.None)
                              .ContinueWith(HandleDeregistrationFailure);
                        return ResponseResult.Active;
                    }
                }

                // The state is updated before the event is raised, so Registration records the new
                // state.
                currentState = newState;
                CURRENT_STATE_CHANGED?.Invoke(this, new TopicSourceStateEventArgs(currentState));

                // The previous updater is canceled on every accepted change, including ACTIVE to
                // ACTIVE. Any updater handed out earlier therefore stops dispatching once a new
                // state arrives.
                currentUpdater.Cancel();
                currentUpdater = new CancellableNone();
                // A CLOSED change calls OnClose and returns Done, which ends the conversation. No
                // new updater is created.
                if (newState == UpdateSourceState.CLOSED)
                {
                    try
                    {
                        source.OnClose(topicPath);
                    }
                    catch (Exception e)
                    {
                        LOG.Error(
                            e,
                            "Handler {0} callback method threw an exception when closing or handling an error. {1}",
                            source, e.Message);
                    }
                    return ResponseResult.Done;
                }
                try
                {
                    // Example: a change from STANDBY to ACTIVE builds an updater bound to this
                    // conversation ID and passes it to OnActive. Any other state that is not
                    // CLOSED calls OnStandby.
                    if (newState == UpdateSourceState.ACTIVE)
                    {
                        var updater = new UpdateSourceUpdater(this.conversationId, parent.Dispatcher, parent.DataTypes,
                                                         parent.TopicSelectorParser);
                        this.currentUpdater = updater;
                        this.source.OnActive(topicPath, updater);
                    }
                    else
                    {
                        this.source.OnStandby(topicPath);
                    }
                }
                catch (Exception e)
                {
                    LOG.Error(
                        e,
                        "Handler {0} callback method threw an exception when closing or handling an error. {1}",
                        source, e.Message);
                    // A failure in OnActive or OnStandby discards the conversation and
                    // deregisters, as a failed OnRegistered does. The state change has already
                    // been applied at this point.
                    parent.Session.Conversations.Discard(id, new Conversation.Conversation.RegisteredHandlerException(e));
                    parent.DeregistrationService
                          .SendRequestAsync<object>(
                              new UpdateSourceDeregistrationRequest(id),
                              CancellationToken.None)
                          .ContinueWith(HandleDeregistrationFailure);
                }

                return ResponseResult.Active;
            }

            /// <summary>
            /// Wait rethrows a fault or cancellation of the deregistration as an
            /// AggregateException. Its inner exception is logged at debug level, and nothing is
            /// reported to the source.
            /// </summary>
            private void HandleDeregistrationFailure(System.Threading.Tasks.Task<object> antecedent)
            {
                try
                {
                    antecedent.Wait();
                }
                catch (AggregateException aggregate)
                {
                    var inner = aggregate.InnerException;
                    LOG.Debug(
                        inner, "Failed to deregister {0} with the server. {1}", source, inner.Message);
                }
            }
        }

        /// <summary>
        /// A dummy ICancellable implementation that provides the default impact of Cancel(); i.e. nothing happens.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private class CancellableNone : ICancellable
        {
            /// <summary>
            /// Intentionally empty; canceling when no updater has been issued changes nothing.
            /// </summary>
            public void Cancel()
            {
            }
        }

        /// <summary>
        /// Implementation of the IRegistration interface.
        /// This implementation simply passes the close request to the ClientRegistration this registration was received from.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private class Registration : IRegistration
        {
            /// <summary>
            /// Holds the outcome of the first completed close. Later calls to CloseAsync return the
            /// same result or rethrow the same exception.
            /// </summary>
            private readonly TaskCompletionSource<object> result = new TaskCompletionSource<object>();
            /// <summary>
            /// Mirrors the handler's state through CURRENT_STATE_CHANGED, so the CLOSED change sent
            /// on close names the state the handler expects as the old state.
            /// </summary>
            private UpdateSourceState currentState;
            private readonly ConversationId conversationId;
            private readonly IConversationSet conversations;
            private readonly IServiceReference deregistrationService;
            public Registration(ConversationId cid, UpdateSourceRegistration parent, StateResponseHandler responseHandler)
            {
                conversationId = cid;
                conversations = parent.Session.Conversations;
                deregistrationService = parent.DeregistrationService;
                currentState = UpdateSourceState.INIT;
                responseHandler.CURRENT_STATE_CHANGED += (sender, args) =>
                {
                    currentState = args.State;
                };
            }

            /// <summary>
            /// Deregisters with the server first. Only if that succeeds is the handler told to
            /// close, so a failed deregistration never calls OnClose.
            /// </summary>
            public async System.Threading.Tasks.Task<object> CloseAsync()
            {
                if (result.Task.IsCompleted)
                {
                    return await result.Task.ConfigureAwait(false);
                }

                try
                {
                    await deregistrationService.SendRequestAsync<object>(
                        new UpdateSourceDeregistrationRequest(conversationId),
                        CancellationToken.None).ConfigureAwait(false);
                    // The handler's state check passes because the old state comes from the
                    // mirrored value. The handler then cancels its updater, calls OnClose and ends
                    // the conversation.
                    conversations.RespondIfPresent(
                        conversationId,
                        new StateChange(currentState, UpdateSourceState.CLOSED));
                    result.SetResult(null);
                }
                catch (Exception e)
                {
                    // The exception discards the conversation and is stored in result, so this
                    // call and later ones rethrow it.
                    conversations.Discard(conversationId, e);
                    result.SetException(e);
                }

                return await result.Task.ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The dispatcher is shared by every updater this registration creates, and each updater
        /// tags its requests with its own conversation ID.
        /// </summary>
        public IUpdateSourceDispatcher Dispatcher { get; private set; }

        public IInternalSession Session { get; private set; }

        public IDataTypes DataTypes { get; private set; }

        public ITopicSelectorParser TopicSelectorParser { get; private set; }

        private readonly IServiceReference registrationService;
        private readonly IServiceReference setService;
        private readonly IServiceReference deltaService;

        /// <summary>
        /// Exposed so handlers and registrations can deregister by conversation ID without holding
        /// other state of this class.
        /// </summary>
        public IServiceReference DeregistrationService { get; private set; }

        /// <summary>
        /// Initialises a new instance of the <see cref="UpdateSourceRegistration"/> class.
        /// </summary>
        /// <param name="session">The session with which this instance will communicate.</param>
        /// <param name="serviceRegistry">The object to which added services should be added.</param>
        /// <param name="dataTypes">Facility to create objects representing data types.</param>
        /// <param name="topicSelectorParser">Facility to parse topic selectors</param>
        public UpdateSourceRegistration(
            IInternalSession session,
            IServiceRegistry serviceRegistry,
            IDataTypes dataTypes,
            ITopicSelectorParser topicSelectorParser)
        {
            this.Session = session;
            DataTypes = dataTypes;
            TopicSelectorParser = topicSelectorParser;
            // The state service is added so that server state changes for any conversation opened
            // here are routed back to its handler.
            serviceRegistry.Add(StandardServices.UPDATE_SOURCE_STATE, new TopicSourceStateService());
            var idMap = session.ServiceLocator;
            setService = idMap.ObtainService(StandardServices.UPDATE_SOURCE_SET);
            deltaService = idMap.ObtainService(StandardServices.UPDATE_SOURCE_DELTA);
            registrationService = idMap.ObtainService(StandardServices.UPDATE_SOURCE_REGISTRATION);
            DeregistrationService = idMap.ObtainService(StandardServices.UPDATE_SOURCE_DEREGISTRATION);
            // Set and delta requests from all update sources go through this single dispatcher.
            Dispatcher = new UpdateSourceDispatcher(session, setService, deltaService);
        }

        /// <summary>
        /// Example: the server replies to the registration with ACTIVE. The handler receives
        /// StateChange(INIT, ACTIVE) and calls OnRegistered, then OnActive with a new updater. If
        /// the request fails, the conversation is discarded and the handler's OnDiscard reports the
        /// error.
        /// </summary>
        public void RegisterUpdateSource(string topicPath, ITopicUpdateSource source)
        {
            var conversations = Session.Conversations;
            var cid = conversations.NewConversation(new StateResponseHandler(topicPath, source, this));

            registrationService.SendRequest(
                new UpdateSourceRegistrationRequest(cid, topicPath),
                new ReferenceCallback<UpdateSourceState>(
                    (rc, response) =>
                        conversations.RespondIfPresent(
                            cid,
                            new StateChange(UpdateSourceState.INIT, response)),
                    (rc, error) => conversations.Discard(cid, error)));
        }
    }
}
