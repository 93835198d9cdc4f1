/*
 * Registers server-side control handlers and topic control handlers, each through its own
 * conversation, and moves each handler through the REGISTERING, ACTIVE and CLOSED states. A
 * register method first opens a conversation whose response handler wraps the caller's adapter,
 * then sends the registration request carrying that conversation id. On success, ACTIVE is fed
 * into the conversation, which activates the adapter with a registration handle; on failure the
 * conversation is discarded and the error reaches the adapter. Later responses are cast to the
 * handler's value type and passed to the adapter. Closing the handle sends the deregistration
 * request and then feeds CLOSED into the same conversation, which closes the adapter and ends the
 * conversation.
 */
namespace EvteNex.ClientInterface.Client.Internal.Services
{
    using System;
    using System.Threading.Tasks;
    using System.Threading;

    using EvteNex.ClientInterface.Client.Callbacks;
    using EvteNex.ClientInterface.Client.Features;
    using EvteNex.ClientInterface.Client.Session;
    using EvteNex.ClientInterface.ControlCommon.Registration;
    using EvteNex.ClientInterface.Conversation;
    using EvteNex.ClientInterface.Extensions;
    using EvteNex.ClientInterface.Services;
    using EvteNex.ClientInterface.Services.Definition;
    using EvteNex.ClientInterface.V4StackClient.Session;

    using NLog;

    /// <summary>
    /// Utility class to assist the registration of server side control handlers and topic control handlers.
    /// </summary>
    internal abstract class AbstractRegistration
    {
        /// <summary>
        /// Besides naming the lifecycle, ACTIVE and CLOSED are sent as response values through the
        /// handler's conversation; OnTypedResponse treats a response equal to either as a state
        /// signal and does not pass it to the adapter.
        /// </summary>
        protected enum ResponseHandlerState
        {
            REGISTERING,
            ACTIVE,
            CLOSED
        }

        /// <summary>
        /// The API-facing side of one registration: the response handler calls ActivateHandler once
        /// the server accepts, RespondToHandler for each later response, and CloseHandler on a
        /// CLOSED signal. OnError or OnSessionClosed runs when the conversation is discarded.
        /// </summary>
        protected interface IHandlerAdapter<in T>
        {
            void ActivateHandler(IInternalRegistration registration);
            void RespondToHandler(T response);
            void CloseHandler();
            void OnError(Exception reason);
            void OnSessionClosed(Exception reason);
        }

        /// <summary>
        /// Base for responses that carry a service callback; if the adapter throws while handling
        /// such a response, OnTypedResponse fails its callback with CALLBACK_EXCEPTION.
        /// </summary>
        protected abstract class ServiceCallbackResponse
        {
            public IServiceCallback Callback { get; }

            protected ServiceCallbackResponse(IServiceCallback callback)
            {
                Callback = callback;
            }

            /// <summary>
            /// A convenience method for catching invocations on an already completed callback instance. The <see cref="InvalidOperationException"/> is simply caught and logged.
            /// </summary>
            /// <param name="errorReason">The error reason</param>
            /// <param name="description">The detailed reason in human-readable form</param>
            public void Fail(ErrorReason errorReason, string description)
            {
                try
                {
                    Callback.Fail(errorReason, description);
                }
                catch (InvalidOperationException ioe)
                {
                    //callback was already completed, just log
                    LOG.Trace("{} already completed", Callback, ioe);
                }
            }
        }

        /// <summary>
        /// Adapter that exposes the registration outcome through a task: activation completes it
        /// with the registration handle, and an error before activation faults it instead.
        /// </summary>
        protected abstract class AbstractHandlerAdapter<TValue> : IHandlerAdapter<TValue>
        {
            private readonly TaskCompletionSource<IRegistration> registrationCompletion;

            protected AbstractHandlerAdapter(TaskCompletionSource<IRegistration> registrationCompletion)
            {
                this.registrationCompletion = registrationCompletion;
            }


            public void ActivateHandler(IInternalRegistration registration)
            {
                // SetResult throws InvalidOperationException if the task has already been
                // completed.
                registrationCompletion.SetResult(registration);
            }

            public abstract void RespondToHandler(TValue response);

            public abstract void CloseHandler();

            public void OnError(Exception reason)
            {
                // TrySetException returns false once the task is already completed. For example,
                // an error before ACTIVE faults the caller's awaited registration task, while an
                // error after activation returns false here and goes to the post-registration
                // hook.
                if (!registrationCompletion.TrySetException(ErrorReasonException.ToApiException(reason)))
                {
                    //If we manage to complete the registration task, then we are fine, otherwise report post registration errors
                    ReportPostRegistrationError(reason);
                }
            }

            public void OnSessionClosed(Exception reason)
            {
                // OnDiscard calls this only after the handler has left REGISTERING, so by then the
                // registration task has already been completed and cannot carry the error.
                ReportPostRegistrationError(reason);
            }

            protected abstract void ReportPostRegistrationError(Exception reason);
        }

        /// <summary>
        /// Adapter variant with no registration task, in which a closed session is handled as an
        /// ordinary close of the handler.
        /// </summary>
        protected abstract class AbstractCallbackHandlerAdapter<T> : IHandlerAdapter<T>
        {
            public abstract void ActivateHandler(IInternalRegistration registration);

            public abstract void RespondToHandler(T response);

            public abstract void CloseHandler();

            public abstract void OnError(Exception reason);

            public void OnSessionClosed(Exception reason)
            {
                this.CloseHandler();
            }
        }


        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Session shared by the register methods and the response handlers; it supplies the
        /// service locator and the conversation set used to respond to and discard conversations.
        /// </summary>
        protected IInternalSession InternalSession { get; }

        protected AbstractRegistration(IInternalSession internalSession)
        {
            this.InternalSession = internalSession ??
                                       throw new ArgumentNullException(nameof(internalSession));
        }

        /// <summary>
        /// Utility method to register a server control handler using the supplied registration parameters and the supplied api adapter.
        /// </summary>
        /// <param name="parameters">The registration parameters</param>
        /// <param name="apiAdapter">The adapter forwarding interface method calls to the api</param>
        /// <typeparam name="T">The type of values the handler sends</typeparam>
        protected void RegisterServerControlHandler<T>(ControlRegistrationParameters parameters, 
                                                       IHandlerAdapter<T> apiAdapter)
        {
            IServiceReference registration = this.InternalSession.ServiceLocator.ObtainService(
                StandardServices.SERVER_CONTROL_REGISTRATION);

            IServiceReference deregistration = this.InternalSession.ServiceLocator.ObtainService(
                StandardServices.SERVER_CONTROL_DEREGISTRATION);

            var conversations = this.InternalSession.Conversations;

            // The deregistration lambda ignores the conversation id and resends the same
            // registration parameters to the deregistration service. It runs when the handle is
            // closed or when the adapter throws while handling a response.
            var responseHandler = new InternalHandlerResponseHandler<T>(
                this.InternalSession,
                apiAdapter,
                id => deregistration.SendRequestAsync<object>(parameters, CancellationToken.None));


            // The conversation is opened before the request is sent, so its id can travel inside
            // the registration request.
            var cid = conversations.NewConversation(responseHandler);

            // On success ACTIVE is delivered into the conversation, which activates the adapter.
            // On failure the conversation is discarded with the error; OnDiscard then finds the
            // state still REGISTERING and calls the adapter's OnError.
            registration.SendRequest(new ControlRegistrationRequestImpl(parameters, cid),
                    new ReferenceCallback<object>(
                        (rc, response) => conversations.RespondIfPresent(cid, ResponseHandlerState.ACTIVE),
                        (rc, error) => conversations.Discard(cid, error)));
        }

        /// <summary>
        /// Registers a topic control handler using the supplied registration parameters and the supplied api adapter.
        /// </summary>
        /// <param name="parameters">The registration parameters</param>
        /// <param name="apiAdapter">The adapter forwarding interface method calls to the api</param>
        /// <typeparam name="T">The type of values the handler sends</typeparam>
        protected void RegisterTopicControlHandler<T>(TopicControlRegistrationParameters parameters,
                                                       IHandlerAdapter<T> apiAdapter)
        {
            // Same flow as the server control registration, but it uses the topic control services
            // and request type.
            IServiceReference registration = this.InternalSession.ServiceLocator.ObtainService(
                StandardServices.TOPIC_CONTROL_REGISTRATION);

            IServiceReference deregistration = this.InternalSession.ServiceLocator.ObtainService(
                StandardServices.TOPIC_CONTROL_DEREGISTRATION);

            var conversations = this.InternalSession.Conversations;

            var responseHandler = new InternalHandlerResponseHandler<T>(
                this.InternalSession,
                apiAdapter,
                id => deregistration.SendRequestAsync<object>(parameters, CancellationToken.None));


            var cid = conversations.NewConversation(responseHandler);

            registration.SendRequest(new TopicControlRegistrationRequest(parameters, cid),
                    new ReferenceCallback<object>(
                        (rc, response) => conversations.RespondIfPresent(cid, ResponseHandlerState.ACTIVE),
                        (rc, error) => conversations.Discard(cid, error)));
        }

        /// <summary>
        /// Drives one handler's conversation: it holds the registration handle created in OnOpen
        /// and tracks the lifecycle state that decides how a discard is reported.
        /// </summary>
        protected abstract class AbstractHandlerResponseHandler<T> : IResponseHandler
        {
            /// <summary>
            /// Handle given to the adapter on activation. Closing it deregisters and then closes
            /// the conversation, and the result task records the outcome of the close.
            /// </summary>
            private class RegisteredHandler : IInternalRegistration, IRegisteredHandler, IRegistration
            {
                private readonly AbstractHandlerResponseHandler<T> parent;
                private readonly TaskCompletionSource<object> result = new TaskCompletionSource<object>();

                public RegisteredHandler(AbstractHandlerResponseHandler<T> parent, ConversationId cid)
                {
                    this.parent = parent;
                    this.ConversationId = cid;
                }

                public ConversationId ConversationId { get; }

                /// <summary>
                /// <para>Closes this registered handler using the appropriate deregistration command.</para>
                /// </summary>
                /// <returns></returns>
                public async Task<object> CloseAsync()
                {
                    // Once a close has completed, later calls return the stored result or rethrow
                    // its exception without deregistering again.
                    if (this.result.Task.IsCompleted) return await this.result.Task.ConfigureAwait(continueOnCapturedContext: false);

                    try
                    {
                        // Deregistration comes first. Only after it completes is CLOSED fed in,
                        // which runs the adapter's CloseHandler and ends the conversation with
                        // Done.
                        await this.parent.Deregister(this.ConversationId).ConfigureAwait(continueOnCapturedContext: false);

                        this.parent.session.Conversations.RespondIfPresent(this.ConversationId, ResponseHandlerState.CLOSED);
                        this.result.SetResult(null);
                    }
                    catch (Exception e) when (!e.IsFatal())
                    {
                        // If deregistration fails, the conversation is discarded with that error
                        // so the adapter's error path runs, and the close task faults with the
                        // same exception.
                        this.parent.session.Conversations.Discard(this.ConversationId, e);
                        this.result.SetException(e);
                    }

                    return await this.result.Task.ConfigureAwait(continueOnCapturedContext: false);
                }
            }

            private readonly IInternalSession session;
            private readonly IHandlerAdapter<T> adapter;

            /// <summary>
            /// Created in OnOpen with the conversation id and passed to the adapter on activation.
            /// </summary>
            private IInternalRegistration registration;
            /// <summary>
            /// Starts at REGISTERING; OnDiscard uses this to tell a failed registration apart from
            /// a session that closes after activation.
            /// </summary>
            private volatile ResponseHandlerState state = ResponseHandlerState.REGISTERING;

            protected AbstractHandlerResponseHandler(IInternalSession session, IHandlerAdapter<T> adapter)
            {
                this.session = session;
                this.adapter = adapter;
            }

            /// <summary>
            /// Sends the deregistration request; called when the handle is closed and when the
            /// adapter throws while handling a response.
            /// </summary>
            protected abstract Task<object> Deregister(ConversationId cid);

            public void OnOpen(ConversationId id)
            {
                this.registration = new RegisteredHandler(this, id);
            }

            public ResponseResult OnResponse(ConversationId id, object response)
            {
                return OnTypedResponse(id, response);
            }

            /// <summary>
            /// Example: ACTIVE calls ActivateHandler with the handle, sets the state to ACTIVE and
            /// returns Active. CLOSED calls CloseHandler, sets the state to CLOSED and returns
            /// Done. Any other value is cast to T; a value of another type makes the cast throw
            /// inside the try, where it is handled like an adapter exception.
            /// </summary>
            protected ResponseResult OnTypedResponse(ConversationId id, object response)
            {
                // An exception from CloseHandler is only logged, so the state still becomes CLOSED
                // and the conversation still ends with Done.
                if (response.Equals(ResponseHandlerState.CLOSED))
                {
                    try
                    {
                        this.adapter.CloseHandler();
                    }
                    catch (Exception e) when (!e.IsFatal())
                    {
                        LOG.Error(e, "Handler {0} callback method threw an exception when closing or handling an error : {1}", this.adapter, e.Message);
                    }

                    this.state = ResponseHandlerState.CLOSED;
                    return ResponseResult.Done;
                }


                try
                {
                    if (response.Equals(ResponseHandlerState.ACTIVE))
                    {
                        //The handler is now registered on the server
                        this.adapter.ActivateHandler(this.registration);
                        this.state = ResponseHandlerState.ACTIVE;
                    }
                    else
                    {
                        this.adapter.RespondToHandler((T) response);
                    }
                }
                catch (Exception e) when (!e.IsFatal())
                {
                    LOG.Error(e, "Handler {0} callback method threw an exception : {1}", this.adapter, e.Message);
                    //throwing an exception inside the response handler is the same as discarding the handler
                    this.session.Conversations.Discard(id, new Conversation.Conversation.RegisteredHandlerException(e));

                    // Deregistration runs in the background. Wait rethrows a faulted task's
                    // exception wrapped in AggregateException, and that failure is only logged at
                    // debug level; it never reaches the adapter.
                    Deregister(id).ContinueWith(antecedent =>
                    {
                        try
                        {
                            antecedent.Wait();
                        }
                        catch (AggregateException ae)
                        {
                            var ex = ae.InnerException;
                            LOG.Debug(ex, "Failed to deregister {0} with the server. {1}", this.adapter, ex.Message);
                        }
                    });

                    //wrap exception as a callback exception iff response is a callback
                    (response as ServiceCallbackResponse)?.Fail(
                        ErrorReason.CALLBACK_EXCEPTION, e.Message);
                }

                // Returned for ACTIVE and for ordinary responses, so the conversation stays open
                // for further responses.
                return ResponseResult.Active;
            }

            public void OnDiscard(ConversationId id, Exception reason)
            {
                try
                {
                    // Example: if the session closes while REGISTERING, the adapter's OnError runs
                    // and faults the registration task. If it closes after activation,
                    // OnSessionClosed runs. Any other reason goes to OnError whatever the state.
                    if (this.state != ResponseHandlerState.REGISTERING && reason is SessionClosedException)
                    {
                        this.adapter.OnSessionClosed(reason);
                    }
                    else
                    {
                        this.adapter.OnError(reason);
                    }
                }
                catch (Exception e) when (!e.IsFatal())
                {
                    LOG.Error(e, "Handler {0} callback method threw an exception when closing or handling an error : {1}", this.adapter, e.Message);
                }
                // Set whether or not the adapter threw, so a discarded handler always ends CLOSED.
                this.state = ResponseHandlerState.CLOSED;
            }
        }

        /// <summary>
        /// Instances of this class are used when the close event of a handler from this server needs to have another response nested in the close response handler
        /// </summary>
        /// <typeparam name="TResponse">The type of response nested in the handler close response</typeparam>
        protected class InternalHandlerResponseHandler<TResponse> : AbstractHandlerResponseHandler<TResponse>
        {
            /// <summary>
            /// Supplied by the register methods; the function captures the deregistration service
            /// and the registration parameters.
            /// </summary>
            private readonly Func<ConversationId, Task<object>> onDeregister;

            public InternalHandlerResponseHandler(IInternalSession session, IHandlerAdapter<TResponse> adapter,
                                                  Func<ConversationId, Task<object>> deregister)
                : base(session, adapter)
            {
                this.onDeregister = deregister;
            }


            protected override Task<object> Deregister(ConversationId cid)
            {
                return this.onDeregister(cid);
            }
        }
    }
}
