// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its authentication of sessions and its authentication control
// services: the check of the passwords given on its command line, the authenticators that sessions
// register (asked in the order they were registered, through AUTHENTICATOR requests, when a session
// connects or re-authenticates), the check of the system authentication store that follows them, and
// the revocation of a session's authentication.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Authentication;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        private readonly List<(ServerSession session, string name, ConversationId cid)> authenticators =
            new List<(ServerSession, string, ConversationId)>();

        private void RegisterAuthenticationControlServices()
        {
            Handle(StandardServices.AUTHENTICATOR_REGISTRATION, (session, request) =>
            {
                var registration = (AuthenticatorRegistrationRequest)request;
                lock (authenticators)
                {
                    authenticators.Add((session, registration.Parameters.Name, registration.ConversationId));
                }
                session.Closing += RemoveAuthenticators;
                return null;
            });
            Handle(StandardServices.AUTHENTICATOR_DEREGISTRATION, (session, request) =>
            {
                var name = ((AuthenticatorRegistrationParameters)request).Name;
                lock (authenticators)
                {
                    authenticators.RemoveAll(authenticator => authenticator.session == session && authenticator.name == name);
                }
                return null;
            });
            Handle(StandardServices.REVOKE_AUTHENTICATION, (session, request, responder) =>
            {
                var revoked = SessionById(((RevokeAuthenticationRequest)request).SessionId);
                // Answered first: the session may be revoking itself.
                responder.Respond(null);
                revoked.Abort(CloseReason.REVOKED);
            });
        }

        /// <summary>
        /// Authenticates a principal: a principal given a password on the command line must bring
        /// it; then each registered authenticator in turn until one allows or denies, then the
        /// system authentication store, which decides for the principals it holds and for anonymous
        /// connections and refuses the principals a script removed (any other principal is allowed,
        /// as the stand-in keeps no closed list of principals). Gives null when refused, else the properties granted.
        /// </summary>
        private async Task<IReadOnlyDictionary<string, string>> AuthenticateAsync(string principal, ICredentials credentials,
            IReadOnlyDictionary<string, string> sessionProperties, IReadOnlyDictionary<string, string> proposed)
        {
            if (!HasPassword(principal, credentials))
            {
                return null;
            }
            List<(ServerSession session, string name, ConversationId cid)> registered;
            lock (authenticators)
            {
                registered = authenticators.ToList();
            }
            foreach (var authenticator in registered.Where(authenticator => !authenticator.session.Closed))
            {
                AuthenticatorResponse response;
                try
                {
                    response = (AuthenticatorResponse)await SendRequest(
                        authenticator.session,
                        StandardServices.AUTHENTICATOR,
                        new AuthenticatorRequest(principal, credentials, sessionProperties, proposed, authenticator.cid))
                        .ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // An authenticator that fails or whose session closes does not decide.
                    continue;
                }
                switch (response.Type)
                {
                    case AuthenticatorResponseType.ALLOW:
                        return response.Properties;
                    case AuthenticatorResponseType.DENY:
                        return null;
                }
            }
            bool? allowed;
            lock (securityGate)
            {
                allowed = systemAuthenticationStore.Authenticate(principal, credentials);
            }
            return (allowed ?? true) ? new Dictionary<string, string>() : null;
        }

        private void RemoveAuthenticators(ServerSession closed)
        {
            lock (authenticators)
            {
                authenticators.RemoveAll(authenticator => authenticator.session == closed);
            }
        }
    }
}
