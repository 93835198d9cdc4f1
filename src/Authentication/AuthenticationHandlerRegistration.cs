/*
 * Installs an authentication handler by registering it with the server as a control and routing
 * incoming authentication requests to it. Construction adds a local authentication service to the
 * registry. RegisterAuthenticationHandler then opens a conversation whose response handler wraps
 * the user's handler, and sends a registration request carrying that conversation identifier. Each
 * incoming request reaches the local service, which answers that conversation with the request and
 * its service callback. The adapter then calls the handler's Authenticate with a callback that
 * turns the decision into a response, and deregistration resends the same parameters to the
 * deregistration service.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Security.Authentication;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Authentication {
    /// <summary>
    /// Component to allow an authentication handler to be installed.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class AuthenticationHandlerRegistration : AbstractRegistration {

        public AuthenticationHandlerRegistration(IInternalSession internalSession, IServiceRegistry serviceRegistry)
            : base(internalSession) {

            if (serviceRegistry == null) {
                throw new ArgumentNullException(nameof(serviceRegistry));
            }

            // The service is keyed by the authentication service definition, which is the same
            // definition named in every registration's parameters.
            serviceRegistry.Add(StandardServices.AUTHENTICATION, new AuthenticationService());
        }

        /// <summary>
        /// Register an authentication handler.
        /// </summary>
        /// <param name="handlerName">
        ///     The name to used for the handler; must not be null
        /// </param>
        /// <param name="requestedDetail">
        ///     The set of detail types to be sent to the authentication handler;
        ///     must not be null
        /// </param>
        /// <param name="handler">
        ///     The authentication handler which is to be notified of
        ///     authentication requests; must not be null
        /// </param>
        public void RegisterAuthenticationHandler(
            string handlerName,
            IReadOnlyCollection<Client.Details.DetailType> requestedDetail,
            IControlAuthenticationHandler handler) {

            var internalSession = InternalSession;
            var handlerAdapter = new RegistrationHandlerAdapter(handler, internalSession);
            // Both references are fetched up front: the registration service sends the request
            // now, and the deregistration service is held by the response handler for later.
            var registration = internalSession.ServiceLocator.ObtainService(StandardServices.AUTHENTICATION_CONTROL_REGISTRATION);
            var deregistration = internalSession.ServiceLocator.ObtainService(StandardServices.AUTHENTICATION_CONTROL_DEREGISTRATION);

            // The control group is fixed to "default". The parameters constructor throws
            // ArgumentNullException for a null handler name or detail set, so that happens before
            // any conversation is opened.
            var parameters = new AuthenticationControlRegistrationParameters(
                StandardServices.AUTHENTICATION, "default", handlerName, requestedDetail);

            // The conversation is created before the request is sent, so its identifier can travel
            // inside the request and later authentication requests can name it.
            ConversationId cid = internalSession.Conversations.NewConversation(
                new InternalResponseHandler(parameters, internalSession, deregistration, handlerAdapter));

            var request = new AuthenticationControlRegistrationRequest(parameters, cid);
            // On a successful reply the conversation is told it is ACTIVE, but only if it still
            // exists; on failure the conversation is discarded with the error.
            registration.SendRequest(
                request, new ReferenceCallback<object>(
                    (rc, response) => internalSession.Conversations.RespondIfPresent(
                        cid, ResponseHandlerState.ACTIVE),
                    (rc, error) => internalSession.Conversations.Discard(cid, error)));
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private sealed class AuthenticationService : Service<AuthenticationRequest> {
            protected override void OnSafeRequest(
                    IInternalSession session, AuthenticationRequest request,
                    IServiceCallback callback) {

                // The request's own conversation identifier picks the registration to answer. The
                // service callback travels with the request so the handler's decision can be sent
                // back for that one request.
                session.Conversations.Respond(request.ConversationId, Tuple.Create(request, callback));
            }
        }

        /// <summary>
        /// A specialisation of <see cref="AbstractCallbackHandlerAdapter"/>
        /// where the callback handler is an
        /// <see cref="IControlAuthenticationHandler"/>.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private sealed class RegistrationHandlerAdapter : AbstractCallbackHandlerAdapter<Tuple<AuthenticationRequest, IServiceCallback>> {
            private readonly IControlAuthenticationHandler handler;
            private readonly IInternalSession internalSession;

            public RegistrationHandlerAdapter(IControlAuthenticationHandler handler, IInternalSession internalSession) {
                this.handler = handler;
                this.internalSession = internalSession;
            }

            public override void ActivateHandler(IInternalRegistration registration) {
                handler.OnActive(registration);
            }

            /// <summary>
            /// Each request gets a new Callback around its own service callback, so answers to
            /// concurrent requests stay separate.
            /// </summary>
            public override void RespondToHandler(Tuple<AuthenticationRequest, IServiceCallback> response) {
                var request = response.Item1;
                IServiceCallback serviceCallback = response.Item2;

                var callback = new Callback(serviceCallback);
                handler.Authenticate(request.Principal, request.Credentials, request.SessionDetails, callback);
            }

            /// <summary>
            /// The error is reported to the session as a SessionError built from the exception
            /// text, and then the handler is told it is closed.
            /// </summary>
            public override void OnError(Exception reason) {
                internalSession.OnError(new SessionError(reason.ToString()));
                CloseHandler();
            }

            public override void CloseHandler() {
                handler.OnClose();
            }
        }

        /// <summary>
        /// The <see cref="IAuthenticationHandlerCallback"/> that will respond
        /// to a request with the results.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private sealed class Callback : IAuthenticationHandlerCallback {
            private readonly IServiceCallback serviceCallback;
            public Callback(IServiceCallback serviceCallback) {
                this.serviceCallback = serviceCallback;
            }

            public void Allow() {
                serviceCallback.Respond(AuthenticationResponse.ALLOW);
            }

            /// <summary>
            /// AllowWithResult throws ArgumentNullException for a null result, so that case reaches
            /// the handler as an exception instead of being sent.
            /// </summary>
            public void Allow(IAuthenticationResult result) {
                serviceCallback.Respond(AuthenticationResponse.AllowWithResult(result));
            }

            public void Abstain() {
                serviceCallback.Respond(AuthenticationResponse.ABSTAIN);
            }

            public void Deny() {
                serviceCallback.Respond(AuthenticationResponse.DENY);
            }
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private sealed class InternalResponseHandler : AbstractHandlerResponseHandler<Tuple<AuthenticationRequest, IServiceCallback>> {
            private readonly AuthenticationControlRegistrationParameters parameters;
            private readonly IServiceReference deregistration;

            public InternalResponseHandler(AuthenticationControlRegistrationParameters parameters,
                IInternalSession session, IServiceReference deregistration,
                RegistrationHandlerAdapter adapter)
                : base(session, adapter) {
                this.parameters = parameters;
                this.deregistration = deregistration;
            }

            /// <summary>
            /// The conversation identifier is not used here. The deregistration request carries the
            /// same parameters the registration used, and it cannot be cancelled.
            /// </summary>
            protected override Task<object> Deregister(ConversationId cid) {
                return deregistration.SendRequestAsync<object>(parameters, CancellationToken.None);
            }
        }
    }
}
