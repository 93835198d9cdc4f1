/*
 * Exposes two control operations to a session: revoking another session's authentication and
 * installing a named control authenticator. The revoke service reference is obtained once at
 * construction and reused for every call. Handler installation is passed to an
 * AuthenticatorRegistration created alongside the revoke reference, and that registration adds the
 * authenticator service to the supplied registry. Overloads without a token pass
 * CancellationToken.None.
 */
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.V4StackClient.Session;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class AuthenticationControlFeature : Feature, IAuthenticationControl
    {
        private readonly AuthenticatorRegistration authenticatorRegistration;
        private readonly IServiceReference revokeService;

        public AuthenticationControlFeature(ISession session, IInternalSession internalSession, IServiceRegistry serviceRegistry)
            : base(session, internalSession)
        {
            var serviceLocator = internalSession.ServiceLocator;
            // Looked up once here, so each revoke call only builds a request and sends it.
            revokeService = serviceLocator.ObtainService(StandardServices.REVOKE_AUTHENTICATION);
            authenticatorRegistration = new AuthenticatorRegistration(internalSession, serviceRegistry);
        }

        public Task<object> RevokeAuthenticationAsync(ISessionId sessionId)
        {
            return RevokeAuthenticationAsync(sessionId, CancellationToken.None);
        }

        public async Task<object> RevokeAuthenticationAsync(ISessionId sessionId, CancellationToken cancellationToken)
        {
            if (sessionId == null)
            {
                throw new ArgumentNullException(nameof(sessionId));
            }

            // Only session ids that also implement IInternalSessionId can be placed in a revoke
            // request. Any other implementation is rejected as an argument error rather than a
            // null error.
            if (!(sessionId is IInternalSessionId internalSessionId))
            {
                throw new ArgumentException(@"Invalid session identifier.", nameof(sessionId));
            }

            var request = new RevokeAuthenticationRequest(internalSessionId);
            // The result is an untyped object, and the awaited task faults or cancels along with
            // the service call.
            return await revokeService.SendRequestAsync<object>(request, cancellationToken).ConfigureAwait(false);
        }

        public Task<IRegistration> SetAuthenticationHandlerAsync(string name, IControlAuthenticator authenticator)
        {
            return SetAuthenticationHandlerAsync(name, authenticator, CancellationToken.None);
        }

        public Task<IRegistration> SetAuthenticationHandlerAsync(string name, IControlAuthenticator authenticator, CancellationToken cancellationToken)
        {
            // Both arguments are checked here, before RegisterAsync creates any conversation or
            // request.
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (authenticator == null)
            {
                throw new ArgumentNullException(nameof(authenticator));
            }

            return authenticatorRegistration.RegisterAsync(name, authenticator, cancellationToken);
        }
    }
}
