/*
 * Lets a session answer requests sent to a topic path. The constructor installs a service that
 * hands each forwarded request, paired with the server callback used to reply, to the conversation
 * the request names. RegisterRequestReceiver opens a conversation whose response handler holds the
 * adapter and the deregistration service, then sends the registration. A successful reply marks
 * the conversation active; a failed one discards it with the error. Each later request reaches
 * RequestReceiverAdapter. The adapter decodes the request into the handler's request type and
 * gives the handler a responder that encodes replies with the response data type.
 */
using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.V4StackClient.Session;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    /// <summary>
    /// Sends request receiver registration messages to the server.
    /// </summary>
    internal sealed class RequestReceiverRegistration : AbstractRegistration
    {
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Constructor.
        /// </summary>
        public RequestReceiverRegistration(IDataTypes dataTypes, IInternalSession session, IServiceRegistry services) : base(session)
        {
            // Both checks run before services.Add, so a null argument leaves the registry
            // untouched.
            this.dataTypes = dataTypes ?? throw new ArgumentNullException("dataTypes");
            if (services == null) { throw new ArgumentNullException("services"); }
            services.Add(
                StandardServices.MESSAGING_RECEIVER_CLIENT,
                new RequestReceiverService());
        }

        /// <summary>
        /// Register the request receiver with the session.
        /// </summary>
        public TaskCompletionSource<IRegistration> RegisterRequestReceiver<TRequest, TResponse>(
            string topicPath,
            IRequestHandler<TRequest, TResponse> requestHandler,
            List<string> sessionProperties,
            CancellationToken cancellationToken)
        {
            // All three arguments are checked before any conversation is opened or request sent,
            // so a null argument has no side effects.
            if (topicPath == null) { throw new ArgumentNullException("topicPath"); }
            if (requestHandler == null) { throw new ArgumentNullException("requestHandler"); }
            if (sessionProperties == null) { throw new ArgumentNullException("sessionProperties"); }
            var result = new TaskCompletionSource<IRegistration>(cancellationToken);
            // The same parameters object is sent in the registration request and reused later as
            // the body of the deregistration request.
            var parameters = new MessageReceiverControlRegistrationParameters(
                StandardServices.MESSAGING_RECEIVER_CLIENT,
                "default",
                topicPath,
                sessionProperties
                );
            var handler = new RequestReceiverAdapter<TRequest, TResponse>(result, requestHandler);

            var registration = InternalSession.ServiceLocator.ObtainService(
                StandardServices.MESSAGING_RECEIVER_CONTROL_REGISTRATION);
            var deregistration = InternalSession.ServiceLocator.ObtainService(
                StandardServices.MESSAGING_RECEIVER_CONTROL_DEREGISTRATION);

            // The conversation is created before the registration is sent, so its id can travel in
            // the request and forwarded requests can be routed to it.
            ConversationId cid = InternalSession.Conversations.NewConversation(
                new ResponseHandler(InternalSession, deregistration, parameters, handler));
            registration.SendRequest(
                new MessageReceiverControlRegistrationRequest(parameters, cid),
                new ReferenceCallback<object>(
                    (rc, response) =>
                    {
                        // RespondIfPresent does nothing if the conversation is already gone,
                        // whereas a failed registration discards the conversation and passes the
                        // error to its handler.
                        InternalSession.Conversations.RespondIfPresent(cid, ResponseHandlerState.ACTIVE);
                    },
                    (rc, error) =>
                    {
                        InternalSession.Conversations.Discard(cid, error);
                    }));
            // Completion of this source is left to the adapter's base class, which was given it
            // when the adapter was built.
            return result;
        }

        private class ResponseHandler :
            AbstractHandlerResponseHandler<Response>
        {
            private readonly IServiceReference deregistration;
            private readonly MessageReceiverControlRegistrationParameters parameters;

            public ResponseHandler(
                IInternalSession session,
                IServiceReference deregistration,
                MessageReceiverControlRegistrationParameters parameters,
                IHandlerAdapter<Response> handlerAdapter)
                : base(session, handlerAdapter)
            {
                this.deregistration = deregistration;
                this.parameters = parameters;
            }

            /// <summary>
            /// Deregistration sends the stored registration parameters rather than the conversation
            /// id, and cannot be cancelled.
            /// </summary>
            protected override Task<object> Deregister(ConversationId cid)
            {
                return deregistration.SendRequestAsync<object>(this.parameters, CancellationToken.None);
            }
        }

        private class RequestReceiverService :
            Service<MessagingClientForwardSendRequest>
        {
            protected override void OnSafeRequest(
                IInternalSession session,
                MessagingClientForwardSendRequest request,
                IServiceCallback callback)
            {
                // No reply is sent here; the callback travels inside Response, so the server is
                // answered only when the adapter or the handler responds, rejects or fails it.
                session.Conversations.Respond(request.ConversationId, new Response(request, callback));
            }
        }

        /// <summary>
        /// Sends the handler's reply, or its rejection, through the server callback that came with
        /// the request.
        /// </summary>
        private class Responder<TResponse> : IResponder<TResponse>
        {
            private readonly IServiceCallback callback;
            private readonly IDataType responseDataType;

            internal Responder(IServiceCallback callback, IDataType responseDataType)
            {
                this.callback = callback;
                this.responseDataType = responseDataType;
            }

            public void Respond(TResponse response)
            {
                // Encodes the reply with the data type resolved for TResponse; the cast requires
                // ToBytes to return internal bytes.
                IInternalBytes encodedResponse = (IInternalBytes)responseDataType.ToBytes(response);
                MessagingResponse responseMessage = new MessagingResponse(responseDataType, encodedResponse);
                callback.Respond(responseMessage);
            }

            public void Reject(string message)
            {
                // A rejection fails the server request with REJECTED_REQUEST, carrying the
                // handler's message as the description.
                callback.Fail(ErrorReason.REJECTED_REQUEST, message);
            }
        }

        private class RequestContext : IRequestContext
        {
            public ISessionId SessionId { get; }
            public string Path { get; }
            public IReadOnlyDictionary<string, string> SessionProperties { get; }

            internal RequestContext(IInternalSessionId sessionId, string path, Dictionary<string, string> sessionProperties)
            {
                this.SessionId = sessionId;
                this.Path = path;
                this.SessionProperties = sessionProperties;
            }
        }

        private class RequestReceiverAdapter<TRequest, TResponse> :
            AbstractHandlerAdapter<Response>
        {
            private static readonly Logger LOG = LogManager.GetCurrentClassLogger();
            private readonly IDataType responseDataType;
            private readonly IRequestHandler<TRequest, TResponse> requestHandler;

            public RequestReceiverAdapter(
                TaskCompletionSource<IRegistration> registrationCompletion,
                IRequestHandler<TRequest, TResponse> requestHandler) : base(registrationCompletion)
            {
                // Resolved once per adapter from the static data type factory for TResponse, not
                // from the dataTypes passed to the registration.
                this.responseDataType = Client.Factories.Diffusion.DataTypes.Get<TResponse>();
                this.requestHandler = requestHandler;
            }

            public override void RespondToHandler(Response response)
            {
                var request = response.Request;
                var callback = response.Callback;
                var responder = new Responder<TResponse>(callback, responseDataType);
                var dataType = request.DataType;
                // A data type that cannot be read as TRequest fails the request with
                // INCOMPATIBLE_DATATYPE without calling the handler. A value that fails to decode
                // tells the handler INVALID_DATA and fails the request with the same reason. Other
                // exceptions from ReadAs are not caught here.
                if (dataType.CanReadAs(typeof(TRequest)))
                {
                    TRequest requestData;
                    try
                    {
                        requestData = (TRequest)dataType.ReadAs(typeof(TRequest), request.Request);
                    }
                    catch (Exception ex) when (ex is ArgumentException || ex is System.IO.InvalidDataException)
                    {
                        requestHandler.OnError(ErrorReason.INVALID_DATA);
                        LOG.Info("REQUEST_HANDLER_CANNOT_CONVERT_VALUE", typeof(TRequest), request.Path, ex);
                        callback.Fail(ErrorReason.INVALID_DATA, ex.Message);
                        return;
                    }

                    // From here the handler owns the reply: nothing later in this method answers
                    // the callback, so only the responder's Respond or Reject does.
                    requestHandler.OnRequest(requestData, new RequestContext(request.SessionId, request.Path, request.SessionProperties), responder);
                }
                else
                {
                    string message = String.Format("Incompatible messaging request: {0}, {1}, {2}.", dataType, request.Path, requestHandler);
                    LOG.Debug(message);
                    callback.Fail(ErrorReason.INCOMPATIBLE_DATATYPE, message);
                }
            }

            public override void CloseHandler()
            {
                requestHandler.OnClose();
            }

            protected override void ReportPostRegistrationError(Exception reason)
            {
                requestHandler.OnError(reason.ExceptionToErrorReason());
            }
        }

        /// <summary>
        /// Pairs a forwarded request with the server callback, so the adapter can later answer that
        /// request.
        /// </summary>
        private sealed class Response : ServiceCallbackResponse
        {
            public MessagingClientForwardSendRequest Request { get; }

            public Response(MessagingClientForwardSendRequest request, IServiceCallback callback) : base(callback)
            {
                this.Request = request;
            }
        }
    }
}
