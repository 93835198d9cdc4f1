// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its security services: the security and system authentication
// stores (got, and updated by command scripts that are applied whole or not at all), the roles a
// session is given when it is authenticated, the permissions those roles hold, and a session's
// re-authentication as another principal.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Security;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        private readonly object securityGate = new object();
        private SecurityStore securityStore = new SecurityStore();
        private SystemAuthenticationStore systemAuthenticationStore = new SystemAuthenticationStore();

        partial void RegisterSecurityServices()
        {
            Handle(StandardServices.RE_AUTHENTICATE, (session, request, responder) =>
            {
                var reauthenticate = (ReauthenticateRequest)request;
                _ = ReauthenticateAsync(session, reauthenticate.Principal, reauthenticate.Credentials,
                    reauthenticate.ProposedSessionProperties, responder);
            });
            Handle(StandardServices.CHANGE_PRINCIPAL, (session, request, responder) =>
            {
                var change = (ChangePrincipalRequest)request;
                _ = ReauthenticateAsync(session, change.Principal, change.Credentials,
                    new Dictionary<string, string>(), responder);
            });
            Handle(StandardServices.LIST_GLOBAL_PERMISSIONS, (session, request) =>
            {
                lock (securityGate)
                {
                    return new ListGlobalPermissionsResult(securityStore.GlobalPermissions(RolesOf(session)));
                }
            });
            Handle(StandardServices.LIST_PATH_PERMISSIONS, (session, request) =>
            {
                lock (securityGate)
                {
                    return new ListPathPermissionsResult(securityStore.PathPermissions(RolesOf(session), (string)request));
                }
            });
            Handle(StandardServices.GET_SECURITY, (session, request) =>
            {
                lock (securityGate)
                {
                    return securityStore.ToConfiguration();
                }
            });
            Handle(StandardServices.UPDATE_SECURITY, (session, request) =>
            {
                lock (securityGate)
                {
                    return ScriptStatement.Update(ref securityStore, ((SecurityCommandScript)request).Script);
                }
            });
            Handle(StandardServices.GET_SYSTEM_AUTHENTICATION, (session, request) =>
            {
                lock (securityGate)
                {
                    return systemAuthenticationStore.ToConfiguration();
                }
            });
            Handle(StandardServices.UPDATE_SYSTEM_AUTHENTICATION, (session, request) =>
            {
                lock (securityGate)
                {
                    return ScriptStatement.Update(ref systemAuthenticationStore, ((SecurityCommandScript)request).Script);
                }
            });
            RegisterAuthenticationControlServices();
        }

        /// <summary>
        /// Decides a new session's connection before the session is kept: true opens it, with the
        /// principal's roles and the properties granted; false refuses it.
        /// </summary>
        private bool AuthenticateConnection(ServerSession session, ICredentials credentials, IReadOnlyDictionary<string, string> proposed)
        {
            var granted = AuthenticateAsync(session.Principal, credentials, new Dictionary<string, string>(session.Properties), proposed)
                .GetAwaiter().GetResult();
            if (granted == null)
            {
                return false;
            }
            // Not yet announced to session event listeners: its properties are set as they are.
            foreach (var property in AuthenticatedProperties(session.Principal, granted))
            {
                session.Properties[property.Key] = property.Value;
            }
            return true;
        }

        /// <summary>
        /// Authenticates a session again as a principal, as a new connection is: on success the
        /// session takes the principal, the proposed properties and the roles of the principal (the
        /// session event listeners are told), and the answer is true; else nothing changes and the
        /// answer is false.
        /// </summary>
        private async Task ReauthenticateAsync(ServerSession session, string principal, ICredentials credentials,
            IReadOnlyDictionary<string, string> proposed, Responder responder)
        {
            var granted = await AuthenticateAsync(principal, credentials, new Dictionary<string, string>(session.Properties), proposed)
                .ConfigureAwait(false);
            if (granted != null)
            {
                var changes = new Dictionary<string, string>(proposed);
                foreach (var property in AuthenticatedProperties(principal, granted))
                {
                    changes[property.Key] = property.Value;
                }
                session.Principal = principal;
                ChangeSessionProperties(session, changes, new string[0]);
            }
            responder.Respond(granted != null);
        }

        /// <summary>
        /// The properties an authenticated session takes: its principal and its roles (those the
        /// security store gives anonymous or named sessions with those the system authentication
        /// store gives the principal), then the properties an authenticator granted, which can set
        /// the roles.
        /// </summary>
        private Dictionary<string, string> AuthenticatedProperties(string principal, IReadOnlyDictionary<string, string> granted)
        {
            IReadOnlyCollection<string> roles;
            lock (securityGate)
            {
                roles = securityStore.RolesForSessions(string.IsNullOrEmpty(principal))
                    .Union(systemAuthenticationStore.RolesOf(principal))
                    .ToList();
            }
            var properties = new Dictionary<string, string>
            {
                [SessionProperty.PRINCIPAL] = principal,
                [SessionProperty.ROLES] = Diffusion.RolesToString(roles),
            };
            foreach (var property in granted)
            {
                properties[property.Key] = property.Value;
            }
            return properties;
        }

        /// <summary>The roles of a session: those its $Roles property holds.</summary>
        private static IReadOnlyCollection<string> RolesOf(ServerSession session)
        {
            return session.Properties.TryGetValue(SessionProperty.ROLES, out var roles)
                ? Diffusion.StringToRoles(roles)
                : new string[0];
        }
    }
}
