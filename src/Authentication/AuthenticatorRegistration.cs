/*
 * Lets a client act as a control authenticator: it registers a handler under a name, then answers
 * the authentication requests that arrive for it. Constructing the class adds a local service that
 * receives each AuthenticatorRequest and hands it, paired with its reply callback, to the
 * conversation the request names. RegisterAsync opens that conversation with a handler built
 * around an adapter, sends the registration request and waits on the adapter's completion source.
 * The adapter calls the user's authenticator, whose decision goes back through the Callback
 * wrapper. Deregistration resends the same parameters to a separate service.
 */
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Security.Authentication;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class AuthenticatorRegistration : AbstractRegistration
    {
        private sealed class AuthenticatorService : Service<AuthenticatorRequest>
        {
            protected override void OnSafeRequest(IInternalSession session, AuthenticatorRequest request, IServiceCallback callback)
            {
                // The request carries its conversation id, so no handler lookup is needed here.
                // The Response pairs the request with the callback that must eventually be
                // answered.
                session.Conversations.Respond(request.ConversationId, new Response(request, callback));
            }
        }

        /// <summary>
        /// Turns each authenticator decision into an AuthenticatorResponse and sends it on the
        /// service callback. The session properties it holds are used only to filter Allow.
        /// </summary>
        private sealed class Callback : IAuthenticatorCallback
        {
            private readonly IServiceCallback serviceCallback;
            private readonly IReadOnlyDictionary<string, string> sessionProperties;

            public Callback(IReadOnlyDictionary<string, string> sessionProperties, IServiceCallback serviceCallback)
            {
                this.serviceCallback = serviceCallback;
                this.sessionProperties = sessionProperties;
            }

            public void Deny()
            {
                serviceCallback.Respond(AuthenticatorResponse.Deny);
            }

            public void Abstain()
            {
                serviceCallback.Respond(AuthenticatorResponse.Abstain);
            }

            /// <summary>
            /// An empty map is sent, so an Allow without properties still carries a non-null
            /// property set.
            /// </summary>
            public void Allow()
            {
                serviceCallback.Respond(
                    AuthenticatorResponse.Allow(new Dictionary<string, string>()));
            }

            /// <summary>
            /// Drops a proposed property only when its key starts with "$" and the session already
            /// holds that key with the same value; every other entry is copied into a new
            /// dictionary. Example: with session {$Roles:"a", $Country:"x"} and proposed
            /// {$Roles:"a", $Country:"b", Extra:"c"}, the result is {$Country:"b", Extra:"c"}.
            /// </summary>
            public void Allow(IReadOnlyDictionary<string, string> properties)
            {
                serviceCallback.Respond(
                    AuthenticatorResponse.Allow(properties.Where(x =>
                                                                     !x.Key.StartsWith(@"$") ||
                                                                     !sessionProperties.TryGetValue(x.Key, out string value) ||
                                                                     x.Value != value).ToDictionary(x => x.Key, x => x.Value)));
            }
        }

        private sealed class AuthenticatorAdapter : AbstractHandlerAdapter<Response>
        {
            private readonly IControlAuthenticator authenticator;

            /// <summary>
            /// The completion source goes to the base adapter, and RegisterAsync awaits it for the
            /// registration result.
            /// </summary>
            public AuthenticatorAdapter(IControlAuthenticator authenticator, TaskCompletionSource<IRegistration> registrationCompletion)
                : base(registrationCompletion)
            {
                this.authenticator = authenticator;
            }

            public override void CloseHandler()
            {
                authenticator.OnClose();
            }

            /// <summary>
            /// Errors reported through this method are converted to an error reason and passed to
            /// the authenticator's OnError.
            /// </summary>
            protected override void ReportPostRegistrationError(Exception reason)
            {
                authenticator.OnError(ErrorReasonException.LocalExceptionToErrorReason(reason));
            }

            /// <summary>
            /// The Callback receives the same session properties the authenticator sees, so its
            /// Allow filter compares against exactly those values.
            /// </summary>
            public override void RespondToHandler(Response response)
            {
                var request = response.Request;
                var callback = response.Callback;
                var sessionProperties = request.SessionProperties;
                authenticator.Authenticate(request.Principal, request.Credentials, sessionProperties, request.ProposedProperties, new Callback(sessionProperties, callback));
            }
        }

        private sealed class InternalResponseHandler : AbstractHandlerResponseHandler<Response>
        {
            private readonly AuthenticatorRegistrationParameters parameters;
            private readonly IServiceReference deregistration;

            public InternalResponseHandler(AuthenticatorRegistrationParameters parameters, IInternalSession session, IServiceReference deregistration, AuthenticatorAdapter adapter)
                : base(session, adapter)
            {
                this.parameters = parameters;
                this.deregistration = deregistration;
            }

            /// <summary>
            /// The conversation id is ignored. Deregistration is identified by the same parameters
            /// object sent at registration, and it cannot be cancelled.
            /// </summary>
            protected override Task<object> Deregister(ConversationId cid)
            {
                return deregistration.SendRequestAsync<object>(parameters, CancellationToken.None);
            }
        }

        private sealed class Response : ServiceCallbackResponse
        {
            public AuthenticatorRequest Request
            {
                get;
            }

            public Response(AuthenticatorRequest request, IServiceCallback callback)
                : base(callback)
            {
                Request = request;
            }
        }

        /// <summary>
        /// The authenticator service is in the registry from construction on, before any
        /// RegisterAsync call.
        /// </summary>
        public AuthenticatorRegistration(IInternalSession internalSession, IServiceRegistry serviceRegistry)
            : base(internalSession)
        {
            if (serviceRegistry == null)
            {
                throw new ArgumentNullException(nameof(serviceRegistry));
            }

            serviceRegistry.Add(StandardServices.AUTHENTICATOR, new AuthenticatorService());
        }

        public async Task<IRegistration> RegisterAsync(string name, IControlAuthenticator authenticator, CancellationToken cancellationToken)
        {
            var session = InternalSession;
            var serviceLocator = session.ServiceLocator;
            var registration = serviceLocator.ObtainService(StandardServices.AUTHENTICATOR_REGISTRATION);
            var deregistration = serviceLocator.ObtainService(StandardServices.AUTHENTICATOR_DEREGISTRATION);
            // Every handler registered through this class uses the "default" control group, so
            // only the name differs between registrations.
            var parameters = new AuthenticatorRegistrationParameters(name, StandardServices.AUTHENTICATOR, @"default");
            // RunContinuationsAsynchronously keeps the caller's code after the await from running
            // inline on whichever thread completes the source.
            var registrationCompletion = new TaskCompletionSource<IRegistration>(TaskCreationOptions.RunContinuationsAsynchronously);
            var adapter = new AuthenticatorAdapter(authenticator, registrationCompletion);
            var handler = new InternalResponseHandler(parameters, session, deregistration, adapter);
            // The conversation must exist before the request is sent, because its id travels
            // inside the registration request.
            var cid = session.Conversations.NewConversation(handler);
            // Cancelling the token discards the conversation with a TaskCanceledException. The
            // token registration is disposed in the finally block, so a cancellation after the
            // await has finished does nothing.
            var cancellation = cancellationToken.Register(() => session.Conversations.Discard(cid, new TaskCanceledException()));

            // On success the conversation is moved to ACTIVE through RespondIfPresent, since
            // cancellation may already have discarded it. On failure the error discards the
            // conversation.
            registration.SendRequest(
                new AuthenticatorRegistrationRequest(parameters, cid),
                new ReferenceCallback<object>(
                    (rc, response) => session.Conversations.RespondIfPresent(cid, ResponseHandlerState.ACTIVE),
                    (rc, error) => session.Conversations.Discard(cid, error)));

            try
            {
                // The result is whatever completes registrationCompletion, and only the adapter
                // was given that source.
                return await registrationCompletion.Task.ConfigureAwait(false);
            }
            finally
            {
                cancellation.Dispose();
            }
        }
    }
}
