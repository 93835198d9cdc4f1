using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Topics;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    /// <summary>
    /// A registration object for topic event streams.
    /// </summary>
    internal class TopicEventListenerRegistration : AbstractRegistration, ITopicEventListenerRegistration
    {
        private readonly IServiceReference theRegistration;
        private readonly IServiceReference theDeregistration;

        /// <summary>
        /// Initialises a new instance of the <see cref="TopicEventListenerRegistration"/> class.
        /// </summary>
        /// <param name="internalSession">The session with which this instance will communicate.</param>
        /// <param name="serviceRegistry">The object to which added services should be added.</param>
        public TopicEventListenerRegistration(
            IInternalSession internalSession,
            IServiceRegistry serviceRegistry) : base(internalSession)
        {
            // Both service references are resolved once here and shared by every registration made
            // through this instance. Each response handler gets the deregistration reference.
            theRegistration = InternalSession.ServiceLocator.ObtainService(
                StandardServices.TOPIC_EVENT_REGISTRATION);
            theDeregistration = InternalSession.ServiceLocator.ObtainService(
                StandardServices.TOPIC_EVENT_DEREGISTRATION);
            // This service receives topic events pushed by the server. Without it, events for
            // registered conversations would have no handler to reach.
            serviceRegistry.Add(StandardServices.TOPIC_EVENTS, new TopicEventService());
        }

        /// <summary>
        /// Registers a stream with the server and client.
        /// </summary>
        /// <param name="topicPath">The topic to which <paramref name="stream"/>
        /// has been subscribed.</param>
        /// <param name="stream">Stream of "topic selected" events.</param>
        /// <param name="cancellationToken">The cancellation token for the operation.</param>
        /// <returns>A task that represents the operation.</returns>
        public async Task<IRegistration> RegisterAsync(
            string topicPath,
            ITopicEventStream stream,
            CancellationToken cancellationToken)
        {
            // The adapter is given this completion source, and the returned task waits on it. So
            // the caller's task settles only when the adapter resolves it, or when the token is
            // cancelled.
            var result = new TaskCompletionSource<IRegistration>();
            // TrySetCanceled is used because the adapter may already have completed the source,
            // and a late cancellation must not throw. Cancelling only ends the caller's wait.
            // Nothing here withdraws the registration request, which is sent on the next line
            // either way.
            var cancellation = cancellationToken.Register(
                () => result.TrySetCanceled(cancellationToken));
            Register(topicPath, new TopicEventStreamAdapter(result, stream));
            try
            {
                return await result.Task.ConfigureAwait(false);
            }
            finally
            {
                // Disposing the token registration on every outcome stops the token from holding
                // the completion source after the wait ends.
                cancellation.Dispose();
            }
        }

        /// <summary>
        /// Registers a listener with the server and client.
        /// </summary>
        /// <param name="topicPath">The topic to which <paramref name="listener"/>
        /// has been subscribed.</param>
        /// <param name="listener">Listener that acts on "topic selected" events.</param>
        public void Register(string topicPath, ITopicControlTopicEventListener listener)
        {
            Register(topicPath, new HandlerAdapter(topicPath, listener));
        }

        /// <summary>
        /// Registers a listener with the server and client.
        /// </summary>
        /// <param name="topicPath">The topic to which <paramref name="adapter"/>
        /// has been subscribed.</param>
        /// <param name="adapter">A object to respond to changes in server-side subscription.</param>
        private void Register(
            string topicPath,
            IHandlerAdapter<TopicEventRequest> adapter)
        {
            // The conversation is opened before the request is sent so that its id can travel in
            // the request. Events the server sends later carry that id back to this handler.
            var conversations = InternalSession.Conversations;
            var cid = conversations.NewConversation(
                new ResponseHandler(InternalSession, adapter, theDeregistration));
            // A successful reply moves the conversation to ACTIVE. A failed reply discards the
            // conversation with the error, so it never becomes active.
            theRegistration.SendRequest(
                new TopicEventRegistrationRequest(cid, topicPath),
                new ReferenceCallback<object>(
                    (rc, response) => conversations.Respond(cid, ResponseHandlerState.ACTIVE),
                    (rc, error) => conversations.Discard(cid, error)));
        }

        /// <summary>
        /// The base implementation of an <see cref="IResponseHandler"/>.
        /// </summary>
        private class ResponseHandler : AbstractRegistration.AbstractHandlerResponseHandler<TopicEventRequest>
        {
            private readonly IServiceReference theDeregistration;

            /// <summary>
            /// Initialises a new instance of the <see cref="T:ResponseHandler"/> class.
            /// </summary>
            /// <param name="internalSession">The session with which this instance will communicate.</param>
            /// <param name="handlerAdapter">An object to which topic events should be
            /// dispatched.</param>
            /// <param name="deregistration">The deregistration service.</param>
            public ResponseHandler(
                IInternalSession internalSession,
                IHandlerAdapter<TopicEventRequest> handlerAdapter,
                IServiceReference deregistration) : base(internalSession, handlerAdapter)
            {
                theDeregistration = deregistration;
            }

            /// <summary>
            /// Sends a deregister request.
            /// </summary>
            /// <param name="cid">The conversation ID for the deregistration.</param>
            /// <returns>A task that completes when the server accepts or rejects the deregistration.</returns>
            protected override Task<object> Deregister(ConversationId cid)
            {
                // The request carries only the conversation id. Deregistration is sent with
                // CancellationToken.None, so once started it cannot be cancelled.
                return theDeregistration.SendRequestAsync<object>(cid, CancellationToken.None);
            }
        }

        /// <summary>
        /// A class for adapting a topic event stream.
        /// </summary>
        private class TopicEventStreamAdapter : AbstractHandlerAdapter<TopicEventRequest>
        {
            private readonly ITopicEventStream stream;

            /// <summary>
            /// Initialises a new instance of the <see cref="T:TopicEventStreamAdapter"/> class.
            /// </summary>
            /// <param name="registrationCompletion">The completion
            /// object for the registration.</param>
            /// <param name="stream">Stream of "topic has subscribers" events.</param>
            public TopicEventStreamAdapter(
                TaskCompletionSource<IRegistration> registrationCompletion,
                ITopicEventStream stream) : base(registrationCompletion)
            {
                this.stream = stream;
            }

            /// <summary>
            /// Respond to a topic event.
            /// </summary>
            /// <param name="response">An object representing the topic event.</param>
            public override void RespondToHandler(TopicEventRequest response)
            {
                // Event types other than these two are ignored without any callback.
                if (response.EventType == TopicEventType.HAS_SUBSCRIBERS)
                {
                    stream.OnHasSubscribers(response.TopicPath);
                }
                else if (response.EventType == TopicEventType.NO_SUBSCRIBERS)
                {
                    stream.OnNoSubscribers(response.TopicPath);
                }
            }

            /// <summary>
            /// Report a post-registration error.
            /// </summary>
            /// <param name="reason">The error that is being reported.</param>
            protected override void ReportPostRegistrationError(Exception reason)
            {
                // Errors that arrive after registration go to the stream as an ErrorReason rather
                // than as an exception.
                stream.OnError(ErrorReasonUtilities.ExceptionToErrorReason(reason));
            }

            /// <summary>
            /// Close the callback.
            /// </summary>
            public override void CloseHandler()
            {
                stream.OnClose();
            }

            /// <summary>
            /// Returns a string representation of this object.
            /// </summary>
            /// <returns>String representation of this object.</returns>
            public override string ToString()
            {
                return stream.ToString();
            }
        }

        /// <summary>
        /// A class for adapting a topic event listener.
        /// </summary>
        private class HandlerAdapter : AbstractCallbackHandlerAdapter<TopicEventRequest>
        {
            private readonly string topicPath;
            private readonly ITopicControlTopicEventListener handler;

            /// <summary>
            /// Initialises a new instance of the <see cref="T:HandlerAdapter"/> class.
            /// </summary>
            /// <param name="topicPath">The topic being subscribed to.</param>
            /// <param name="handler">A listener for "topic has subscribers" events.</param>
            public HandlerAdapter(string topicPath, ITopicControlTopicEventListener handler)
            {
                this.topicPath = topicPath;
                this.handler = handler;
            }

            /// <summary>
            /// Activate the handler.
            /// </summary>
            /// <param name="registration">A registration for the handler.</param>
            public override void ActivateHandler(IInternalRegistration registration)
            {
                // The listener receives the path it was registered with together with the
                // registration, which it can later use to close it.
                handler.OnRegistered(topicPath, registration);
            }

            /// <summary>
            /// Respond to a topic event.
            /// </summary>
            /// <param name="response">The topic event.</param>
            public override void RespondToHandler(TopicEventRequest response)
            {
                // Any other event type falls through and is ignored.
                switch (response.EventType)
                {
                    case TopicEventType.NO_SUBSCRIBERS:
                        handler.OnNoSubscribers(response.TopicPath);
                        break;
                    case TopicEventType.HAS_SUBSCRIBERS:
                        handler.OnHasSubscribers(response.TopicPath);
                        break;
                    // No default
                }
            }

            /// <summary>
            /// Report an error.
            /// </summary>
            /// <param name="reason">The error that is being reported.</param>
            public override void OnError(Exception reason)
            {
                // Errors and close report the path given at registration. Subscriber events
                // instead report the path carried by each server event.
                handler.OnError(topicPath, ErrorReasonUtilities.ExceptionToErrorReason(reason));
            }

            /// <summary>
            /// Close the callback.
            /// </summary>
            public override void CloseHandler()
            {
                handler.OnClose(topicPath);
            }

            /// <summary>
            /// Returns a string representation of this object.
            /// </summary>
            /// <returns>String representation of this object.</returns>
            public override string ToString()
            {
                return handler.ToString();
            }
        }

        /// <summary>
        /// Topic event request service.
        /// </summary>
        private class TopicEventService : Service<TopicEventRequest>
        {
            /// <inheritdoc/>
            protected override void OnSafeRequest(IInternalSession session, TopicEventRequest request, IServiceCallback callback)
            {
                // The event is routed to the conversation named in the request, and the server's
                // request is then acknowledged with an empty response.
                session.Conversations.Respond(request.ConversationId, request);
                callback.Respond(null);
            }
        }
    }
}
