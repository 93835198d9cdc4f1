namespace EvteNex.ClientInterface.Client.Features.Impl
{
    using CommandServices.Commands.Control.TopicWills;
    using Callbacks;
    using V4StackClient.Session;
    using Services;
    using Services.Definition;
    using Conversation;
    using System;
    using System.Threading.Tasks;
    using System.Threading;
    using Internal.Services;

    /// <summary>
    /// Session ends which are handled remotely.
    /// </summary>
    internal class SessionWillRegistration : ISessionWillRegistration
    {
        /// <summary>
        /// The registration service.
        /// </summary>
        private readonly IServiceReference registrationService;

        /// <summary>
        /// The deregistration service.
        /// </summary>
        private readonly IServiceReference deregistrationService;

        /// <summary>
        /// The session.
        /// </summary>
        private readonly IInternalSession session;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">
        /// The session upon which registration for callbacks should take place.
        /// </param>
        public SessionWillRegistration(IInternalSession session)
        {
            // Every request and reply for this registration goes through the two service
            // references obtained here. Both are fetched once from the session's locator, so each
            // call reuses the same references.
            this.session = session;
            IServiceLocator serviceLocator = session.ServiceLocator;
            registrationService = serviceLocator.ObtainService(StandardServices.TOPIC_SCOPED_WILL_REGISTRATION);
            deregistrationService = serviceLocator.ObtainService(StandardServices.TOPIC_SCOPED_WILL_DEREGISTRATION);
        }

        /// <summary>
        /// <see cref="ISessionWillRegistration.RegisterRemoveTopicsAsync(string, CancellationToken)"/>
        /// </summary>
        public async Task<IRegistration> RegisterRemoveTopicsAsync(string topicPath, CancellationToken cancellationToken)
        {
            // Registering and deregistering both send this same parameters object, so the
            // deregistration names exactly the topic path and will that were registered.
            var parameters = new TopicWillParameters(topicPath, TopicWillParameters.TopicWill.REMOVE_TOPICS);
            var result = await registrationService.SendRequestAsync<WillRegistrationResult>(parameters, cancellationToken);
            // Any reply other than REGISTERED, including ALREADY_REGISTERED and CONFLICT, raises
            // HandlerConflictException and returns no registration.
            if (result != WillRegistrationResult.REGISTERED)
            {
                throw new HandlerConflictException(string.Format("Failed to register RemoveTopicsWithSessionAction for topic path '{0}' : {1}",
                                                                    topicPath, result));
            }
            // Deregistration is sent with CancellationToken.None, so the caller's token, which can
            // only cancel the registration request, never cancels closing.
            return new Registration(() => deregistrationService.SendRequestAsync<Object>(parameters, CancellationToken.None));
        }

        /// <summary>
        /// <see cref="ISessionWillRegistration.RegisterRemoveTopics(string, ITopicTreeHandler)"/>
        /// </summary>
        public void RegisterRemoveTopics(string topicPath, ITopicTreeHandler registrationHandler)
        {
            TopicWillParameters parameters = new TopicWillParameters(topicPath, TopicWillParameters.TopicWill.REMOVE_TOPICS);
            IConversationSet conversations = session.Conversations;
            // The conversation opens before the request is sent, so a reply always finds its
            // conversation. The handler creates its registration object when it opens.
            ConversationId conversationId = conversations.NewConversation(new Handler(parameters,
                                                                                      registrationHandler,
                                                                                      deregistrationService,
                                                                                      conversations));
            var serverCallback = new ReferenceCallback<WillRegistrationResult>(
                responseAcceptor: (rc, response) =>
                    {
                        // A reply matching none of these cases is dropped, and the conversation
                        // stays open in the REGISTERING state.
                        switch (response)
                        {
                            case WillRegistrationResult.REGISTERED:
                                // RespondIfPresent does nothing if the conversation has already
                                // ended, for example after a discard.
                                conversations.RespondIfPresent(conversationId, (RegistrationHandlerAction) RegistrationSuccessAction);
                                break;
                            // Both an existing registration and a conflict are reported to the
                            // user handler as TOPIC_TREE_REGISTRATION_CONFLICT.
                            case WillRegistrationResult.ALREADY_REGISTERED:
                            case WillRegistrationResult.CONFLICT:
                                conversations.RespondIfPresent(conversationId, (RegistrationHandlerAction) RegistrationConflictAction);
                                break;
                        }
                    },
                errorAcceptor: (rc, error) => conversations.Discard(conversationId, error)
            );
            registrationService.SendRequest(parameters, serverCallback);
        }

        /// <summary>
        /// Delegate type for action modelling the collection of resources.
        /// </summary>
        /// <param name="currentState">The current state of the connection upon which the action has been invoked.</param>
        /// <param name="parameters">The parameters used to setup this topic will.</param>
        /// <param name="registrationHandler">The user handler for the registration.</param>
        /// <param name="registration">
        /// The registration which tracks the remove topics topic will. This may be
        /// <see langword="null"/>, however, in the event the registration failed.
        /// </param>
        /// <returns>The new state of the connection.</returns>
        private delegate State RegistrationHandlerAction(
            State currentState,
            TopicWillParameters parameters,
            ITopicTreeHandler registrationHandler,
            IRegistration registration);

        /// <summary>
        /// <see cref="RegistrationHandlerAction"/>
        /// </summary>
        private static State CloseAction(State currentState,
                                         TopicWillParameters parameters,
                                         ITopicTreeHandler registrationHandler,
                                         IRegistration registration)
        {
            // Returning CLOSED makes OnResponse return Done, which ends the conversation.
            registrationHandler.OnClose(parameters.TopicPath);
            return State.CLOSED;
        }

        /// <summary>
        /// <see cref="RegistrationHandlerAction"/>
        /// </summary>
        private static State RegistrationSuccessAction(State currentState,
                                                       TopicWillParameters parameters,
                                                       ITopicTreeHandler registrationHandler,
                                                       IRegistration registration)
        {
            // The registration passed here was created in OnOpen, so the user can close it later.
            registrationHandler.OnRegistered(parameters.TopicPath, registration);
            return State.ACTIVE;
        }

        /// <summary>
        /// <see cref="RegistrationHandlerAction"/>
        /// </summary>
        private static State RegistrationConflictAction(State currentState,
                                                       TopicWillParameters parameters,
                                                       ITopicTreeHandler registrationHandler,
                                                       IRegistration registration)
        {
            // A conflict ends the conversation without creating a server-side will.
            registrationHandler.OnError(parameters.TopicPath, ErrorReason.TOPIC_TREE_REGISTRATION_CONFLICT);
            return State.CLOSED;
        }

        /// <summary>
        /// A conversation response handler for topic will registration.
        /// </summary>
        private sealed class Handler : IResponseHandler
        {
            /// <summary>
            /// The topic will registration parameters.
            /// </summary>
            private readonly TopicWillParameters parameters;

            /// <summary>
            /// The handler for the topic will registration.
            /// </summary>
            private readonly ITopicTreeHandler registrationHandler;

            /// <summary>
            /// The deregistration service.
            /// </summary>
            private readonly IServiceReference deregistrationService;

            /// <summary>
            /// The set of conversations.
            /// </summary>
            private readonly IConversationSet conversations;

            /// <summary>
            /// The IRegistration instance.
            /// </summary>
            private IRegistration registration;

            /// <summary>
            /// The current state of the registration.
            /// </summary>
            private volatile State state;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="parameters">
            /// The parameters describing the requested topc will.
            /// </param>
            /// <param name="registrationHandler">
            /// The registration handler supplied by the user.
            /// </param>
            /// <param name="deregistrationService">
            /// The deregistration service.
            /// </param>
            /// <param name="conversations">
            /// The set of conversations to use.
            /// </param>
            public Handler(TopicWillParameters parameters,
                             ITopicTreeHandler registrationHandler,
                             IServiceReference deregistrationService,
                             IConversationSet conversations)
            {
                this.parameters = parameters;
                this.registrationHandler = registrationHandler;
                this.deregistrationService = deregistrationService;
                this.conversations = conversations;
            }

            /// <summary>
            /// <see cref="IResponseHandler.OnOpen(ConversationId)"/>
            /// </summary>
            public void OnOpen(ConversationId id)
            {
                // This runs when the conversation opens, so every response action receives a
                // non-null registration.
                registration = new Registration(this, id);
            }

            /// <summary>
            /// <see cref="IResponseHandler.OnDiscard(ConversationId, Exception)"/>
            /// </summary>
            public void OnDiscard(ConversationId id, Exception reason)
            {
                // The discard reason is mapped to an ErrorReason before the user is told, and the
                // state becomes CLOSED.
                registrationHandler.OnError(parameters.TopicPath, reason.ExceptionToErrorReason());
                state = State.CLOSED;
            }

            /// <summary>
            /// <see cref="IResponseHandler.OnResponse(ConversationId, object)"/>
            /// </summary>
            public ResponseResult OnResponse(ConversationId id, Object response)
            {
                // Responses on this conversation are always RegistrationHandlerAction delegates
                // sent by this class, so the cast holds.
                var action = (RegistrationHandlerAction) response;
                state = action(state, parameters, registrationHandler, registration);
                // CLOSED maps to Done and ends the conversation. Any other state keeps it active
                // for a later close.
                return state == State.CLOSED ? ResponseResult.Done : ResponseResult.Active;
            }

            /// <summary>
            /// Internal <see cref="IRegistration"/> implementation.
            /// </summary>
            private sealed class Registration : IRegistration
            {
                /// <summary>
                /// The parent.
                /// </summary>
                private readonly Handler parent;

                /// <summary>
                /// The conversation id.
                /// </summary>
                private readonly ConversationId conversationId;

                /// <summary>
                /// A <see cref="TaskCompletionSource{Object}"/> which represents the success or the failure of the deregistration
                /// process.
                /// </summary>
                private readonly TaskCompletionSource<Object> result = new TaskCompletionSource<object>();

                /// <summary>
                /// Constructor.
                /// </summary>
                /// <param name="parent">
                /// The parent.
                /// </param>
                /// <param name="conversationId">
                /// The conversation id.
                /// </param>
                public Registration(Handler parent, ConversationId conversationId)
                {
                    this.parent = parent;
                    this.conversationId = conversationId;
                }

                /// <summary>
                /// <see cref="IRegistration.CloseAsync"/>
                /// </summary>
                public async Task<Object> CloseAsync()
                {
                    // A repeated close sends no second deregistration and returns the stored
                    // outcome.
                    if (result.Task.IsCompleted)
                    {
                        return result.Task;
                    }
                    // Two concurrent closes can both get past the check above, and the second
                    // SetResult or SetException would then throw.
                    try
                    {
                        await parent.deregistrationService.SendRequestAsync<Object>(parent.parameters, CancellationToken.None)
                                                          .ConfigureAwait(continueOnCapturedContext: false);
                        // The close action runs only after the server confirms deregistration, so
                        // OnClose follows a successful removal.
                        parent.conversations.RespondIfPresent(conversationId, (RegistrationHandlerAction) CloseAction);
                        result.SetResult(null);
                    }
                    catch (Exception e)
                    {
                        // On failure the conversation is discarded and the user handler's OnError
                        // runs. The exception is also stored for callers to observe.
                        parent.conversations.Discard(conversationId, e);
                        result.SetException(e);
                    }
                    return await result.Task
                                    .ConfigureAwait(continueOnCapturedContext: false);
                }
            }
        }

        /// <summary>
        /// The state of the session trees feature.
        /// </summary>
        private enum State
        {
            /// <summary>
            /// A registration request is in progress.
            /// </summary>
            REGISTERING,
            
            /// <summary>
            /// Registration was successful.
            /// </summary>
            ACTIVE,
            
            /// <summary>
            /// Closed (due to error or session closure.)
            /// </summary>
            CLOSED
        }
    }
}
