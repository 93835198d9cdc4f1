// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its client control: a controlling session closes other sessions, gets
// and sets their properties, changes their roles (kept in their $Roles property) and sets their queue
// conflation, each by session id or by session filter, and reads the table of session locks. The
// stand-in keeps no message queues, so conflation changes nothing here (its requests are checked: the
// session, or the filter) and no queue event is ever sent: the registration of a queue event handler
// is answered and not kept. The notifications of sessions opening, changing and closing are in
// SessionEventServices.cs.
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Services.Definition;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        partial void RegisterClientControlServices()
        {
            RegisterSessionEventServices();
            Handle(StandardServices.CLOSE_CLIENT, (session, request, responder) =>
            {
                var target = SessionById(((CloseClientRequest)request).SessionId);
                // Answered first: the controller may be closing itself.
                responder.Respond(null);
                target.Abort(CloseReason.CLOSED_BY_CONTROLLER);
            });
            Handle(StandardServices.CLOSE_CLIENT_FILTER, (session, request, responder) =>
            {
                var targets = SelectSessions(((CloseClientFilterRequest)request).Filter, out var errors);
                responder.Respond(new CloseClientFilterResult(targets.Count, errors));
                targets.ForEach(target => target.Abort(CloseReason.CLOSED_BY_CONTROLLER));
            });
            Handle(StandardServices.SET_CLIENT_CONFLATION, (session, request) =>
            {
                SessionById(((SetClientQueueConflationRequest)request).SessionId);
                return null;
            });
            Handle(StandardServices.SET_CLIENT_CONFLATION_FILTER, (session, request) =>
            {
                var targets = SelectSessions(((SetClientQueueConflationFilterRequest)request).Filter, out var errors);
                return new SetClientQueueConflationFilterResult(targets.Count, errors);
            });
            Handle(StandardServices.GET_SESSION_PROPERTIES, (session, request) =>
            {
                var get = (GetSessionPropertiesRequest)request;
                var target = Sessions.FirstOrDefault(each => each.Id.Equals(get.SessionId));
                return target == null
                    ? GetSessionPropertiesResult.NO_SUCH_SESSION
                    : GetSessionPropertiesResult.CreateResult(SelectProperties(target.Properties, get.RequiredProperties.ToList()));
            });
            Handle(StandardServices.SET_SESSION_PROPERTIES, (session, request) =>
            {
                var set = (SetSessionPropertiesRequest)request;
                var previous = ChangeSessionProperties(SessionById(set.SessionId), set.OverwriteProperties, set.RemoveProperties);
                // The values the changed properties had: those that had none are listed apart.
                return new SetSessionPropertiesResult(
                    previous.Where(property => property.Value != null).ToDictionary(property => property.Key, property => property.Value),
                    previous.Where(property => property.Value == null).Select(property => property.Key).ToList());
            });
            Handle(StandardServices.SET_SESSION_PROPERTIES_FILTER, (session, request) =>
            {
                var set = (SetSessionPropertiesFilterRequest)request;
                var targets = SelectSessions(set.Filter, out var errors);
                var changed = targets.Count(target => ChangeSessionProperties(target, set.OverwriteProperties, set.RemoveProperties).Count > 0);
                return new SetSessionPropertiesFilterResult(changed, errors);
            });
            Handle(StandardServices.CHANGE_AUTHORISATION_ROLES, (session, request) =>
            {
                var change = (ChangeAuthorisationRolesRequest)request;
                ChangeRoles(SessionById(change.SessionId), change.RolesToRemove, change.RolesToAdd);
                return null;
            });
            Handle(StandardServices.CHANGE_AUTHORISATION_ROLES_FILTER, (session, request) =>
            {
                var change = (ChangeAuthorisationRolesFilterRequest)request;
                var targets = SelectSessions(change.Filter, out var errors);
                var changed = targets.Count(target => ChangeRoles(target, change.RolesToRemove, change.RolesToAdd));
                return new ChangeAuthorisationRolesFilterResult(changed, errors);
            });
            Handle(StandardServices.GET_SESSION_LOCK, (session, request) =>
            {
                lock (lockGate)
                {
                    return locksByName.TryGetValue((string)request, out var serverLock) && serverLock.Owner != null
                        ? new GetSessionLockResult(DetailsOf(serverLock))
                        : GetSessionLockResult.NONE;
                }
            });
            Handle(StandardServices.GET_SESSION_LOCKS, (session, request) =>
            {
                lock (lockGate)
                {
                    return new GetSessionLocksResult(locksByName.Values
                        .Where(serverLock => serverLock.Owner != null)
                        .ToDictionary(serverLock => serverLock.Name, serverLock => (ISessionLockDetails)DetailsOf(serverLock)));
                }
            });
            // The queue event handler's registration and deregistration: acknowledged, as no queue
            // here ever crosses a threshold.
            Handle(StandardServices.SERVER_CONTROL_REGISTRATION, (session, request) => null);
            Handle(StandardServices.SERVER_CONTROL_DEREGISTRATION, (session, request) => null);
        }

        /// <summary>
        /// The open session with the given id; a request for any other fails with NO_SUCH_SESSION.
        /// </summary>
        private ServerSession SessionById(ISessionId id)
        {
            return Sessions.FirstOrDefault(session => session.Id.Equals(id))
                ?? throw new ServiceFailure(ErrorReason.NO_SUCH_SESSION, $"There is no session {id}.");
        }

        /// <summary>
        /// The open sessions that a filter selects; none, with the filter's errors, when it is not valid.
        /// </summary>
        private List<ServerSession> SelectSessions(string text, out List<IErrorReport> errors)
        {
            return SessionFilter.TryParse(text, out var filter, out errors)
                ? Sessions.Where(filter.Matches).ToList()
                : new List<ServerSession>();
        }

        /// <summary>
        /// Removes roles from and adds roles to a session's $Roles property. Returns whether its
        /// roles changed.
        /// </summary>
        private bool ChangeRoles(ServerSession target, IReadOnlyCollection<string> rolesToRemove, IReadOnlyCollection<string> rolesToAdd)
        {
            lock (sessionEventGate)
            {
                var roles = RolesOf(target).Except(rolesToRemove).Union(rolesToAdd).ToList();
                var changes = new Dictionary<string, string> { [SessionProperty.ROLES] = Diffusion.RolesToString(roles) };
                return ChangeSessionProperties(target, changes, new string[0]).Count > 0;
            }
        }

        private static SessionLockDetails DetailsOf(ServerLock serverLock) =>
            new SessionLockDetails(SERVER_NAME, serverLock.Owner.Id, serverLock.Sequence);
    }
}
