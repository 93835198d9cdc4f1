namespace EvteNex.ClientInterface.Client.Internal.Services
{
    using CommandServices.Commands.Control.Client;
    using Conversation;
    using Callbacks;
    using ControlCommon.Registration;
    using Features.Control.Topics;
    using Internal.Routing;
    using EvteNex.ClientInterface.Services;
    using EvteNex.ClientInterface.Services.Definition;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Types;
    using Client.Session;
    using V4StackClient.Session;

    /// <summary>
    /// Implementation of the message receiver registration.
    /// </summary>
    [System.Obsolete("INTERNAL: Will be removed in a future release.")]
    internal class MessageReceiverRegistration : AbstractRegistration, IMessageReceiverRegistration
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="MessageReceiverRegistration"/> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="services">Services available.</param>
        public MessageReceiverRegistration(
            IInternalSession session, IServiceRegistry services) : base(session)
        {
            // Binding the receiver service under SEND_RECEIVER_CLIENT in the constructor lets
            // forwarded messages be routed before any receiver is registered.
            services.Add(StandardServices.SEND_RECEIVER_CLIENT, new MessageReceiverService());
        }

        /// <summary>
        /// Register a receiver.
        /// </summary>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="receiver">The receiver.</param>
        /// <param name="sessionProperties">The list of session properties to notify when the handler is activated.</param>
        public void RegisterMessageReceiver(
            string topicPath, IMessageHandler receiver, List<string> sessionProperties)
        {
            // The "default" value and the topic path go into the parameters that the
            // deregistration later sends back unchanged.
            RegisterHandler(
                new MessageReceiverControlRegistrationParameters(
                    StandardServices.SEND_RECEIVER_CLIENT,
                    "default",
                    topicPath,
                    sessionProperties),
                new InternalHandlerAdapter(receiver, topicPath, InternalSession.OnError));
        }

        /// <summary>
        /// Send the registration request and manage the responses for this type of
        /// registration.
        /// </summary>
        /// <param name="parameters">The registration parameters.</param>
        /// <param name="apiAdapter">The API adapter for events. This may be
        /// <code>null</code>.</param>
        private void RegisterHandler(MessageReceiverControlRegistrationParameters parameters,
            IHandlerAdapter<ClientForwardSendRequest> apiAdapter)
        {
            var internalSession = InternalSession;
            var registration = internalSession.ServiceLocator.ObtainService(
                StandardServices.MESSAGE_RECEIVER_CONTROL_REGISTRATION);
            var deregistration = InternalSession.ServiceLocator.ObtainService(
                StandardServices.MESSAGE_RECEIVER_CONTROL_DEREGISTRATION);
            var conversations = internalSession.Conversations;
            // The conversation is opened before the request is sent, so its id can travel in the
            // request and forwarded messages can be routed back to it.
            ConversationId cid = conversations.NewConversation(
                new ResponseHandlerAdapter(deregistration, internalSession, parameters, apiAdapter));
            registration.SendRequest(
                new MessageReceiverControlRegistrationRequest(parameters, cid),
                new ReferenceCallback<object>(
                    (rc, response) =>
                    {
                        // A successful registration response moves the conversation to ACTIVE,
                        // which is what triggers the handler's activation.
                        conversations.Respond(
                            cid, ResponseHandlerState.ACTIVE);
                    },
                    (rc, error) =>
                    {
                        // A failed registration discards the conversation with the error, so the
                        // handler is not left waiting for messages.
                        conversations.Discard(
                            cid, error);
                    }));
        }

        /// <summary>
        /// Handler adapter that translates the API handler's method to
        /// conversation responses.
        /// </summary>
        [System.Obsolete("INTERNAL: Will be removed in a future release.")]
        private class ResponseHandlerAdapter
            : AbstractHandlerResponseHandler<ClientForwardSendRequest>
        {
            /// <summary>
            /// The deregistration service.
            /// </summary>
            private readonly IServiceReference theDeregistration;

            /// <summary>
            /// The registration parameters to use for deregistration.
            /// </summary>
            private readonly MessageReceiverControlRegistrationParameters theParameters;

            /// <summary>
            /// Initializes a new instance of the <see cref="ResponseHandlerAdapter"/> class.
            /// </summary>
            /// <param name="deregistration">Deregistration service proxy.</param>
            /// <param name="internalSession">Current session.</param>
            /// <param name="parameters">Registration parameters.</param>
            /// <param name="adapter">Registration/de-registration callback adapter.</param>
            public ResponseHandlerAdapter(
                IServiceReference deregistration,
                IInternalSession internalSession,
                MessageReceiverControlRegistrationParameters parameters,
                IHandlerAdapter<ClientForwardSendRequest> adapter) : base(internalSession, adapter)
            {
                theDeregistration = deregistration;
                theParameters = parameters;
            }

            protected override Task<object> Deregister(ConversationId cid)
            {
                // Deregistration sends the same parameters used to register, which identifies
                // which registration to remove; it cannot be cancelled.
                return theDeregistration.SendRequestAsync<object>(theParameters, System.Threading.CancellationToken.None);
            }
        }

        /// <summary>
        /// Handler adapter that translates the API callback to internal handler calls.
        /// </summary>
        [System.Obsolete("INTERNAL: Will be removed in a future release.")]
        private class InternalHandlerAdapter
            : AbstractCallbackHandlerAdapter<ClientForwardSendRequest>
        {
            /// <summary>
            /// The message handler.
            /// </summary>
            private readonly IMessageHandler receiver;

            /// <summary>
            /// The registered topic path.
            /// </summary>
            private readonly string topicPath;

            /// <summary>
            /// The error handler.
            /// </summary>
            private readonly Action<ISessionError> errorHandler;

            /// <summary>
            /// Initializes a new instance of the <see cref="InternalHandlerAdapter"/> class.
            /// </summary>
            /// <param name="receiver">The handler.</param>
            /// <param name="topicPath">The registered topic path.</param>
            /// <param name="errorHandler">The error handler.</param>
            public InternalHandlerAdapter(IMessageHandler receiver,
                string topicPath, Action<ISessionError> errorHandler)
            {
                this.receiver = receiver;
                this.topicPath = topicPath;
                this.errorHandler = errorHandler;
            }

            /// <summary>
            /// Activate this adapter's handler, without reporting an exception.
            /// </summary>
            /// <param name="registration">Upstream origin of the control client service.</param>
            public override void ActivateHandler(IInternalRegistration registration)
            {
                receiver.OnActive(topicPath, registration);
            }

            /// <summary>
            /// Send a response to this adapter's handler, without reporting an exception.
            /// </summary>
            /// <param name="response">The response message.</param>
            public override void RespondToHandler(ClientForwardSendRequest response)
            {
                ITopicSendOptions options = response.SendOptions;
                // The headers come from the send options and the session properties from the
                // request, merged into one receive context for the handler.
                receiver.OnMessage(response.Session, response.TopicPath, response.Content,
                    new ReceiveContext(options.HeadersList, response.SessionProperties));
            }

            /// <summary>
            /// Send an error to this adapter's handler, without reporting an exception.
            /// </summary>
            /// <param name="reason">The error.</param>
            public override void OnError(Exception reason)
            {
                // The error goes to the session's error handler first, then the receiver is
                // closed, so the receiver sees OnClose after any error report.
                errorHandler(new SessionError(reason.ToString()));
                CloseHandler();
            }

            /// <inheritdoc/>
            public override void CloseHandler()
            {
                receiver.OnClose(topicPath);
            }

            /// <inheritdoc/>
            public override string ToString()
            {
                return this.receiver.ToString();
            }

        }

        /// <summary>
        /// Service for conversation responses to registrations.
        /// </summary>
        [System.Obsolete("INTERNAL: Will be removed in a future release.")]
        private class MessageReceiverService
            : Service<ClientForwardSendRequest>
        {
            protected override void OnSafeRequest(
                IInternalSession session,
                ClientForwardSendRequest request,
                IServiceCallback callback)
            {
                // The forwarded request is routed to the conversation named by its id; the server
                // is then acknowledged with an empty response.
                session.Conversations.Respond(
                    request.ConversationId, request);
                callback.Respond(null);
            }
        }
    }
}
