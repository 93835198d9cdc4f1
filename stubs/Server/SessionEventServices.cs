// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its session event listeners: those that sessions register with a
// session filter, the properties they want and a start time, and the older session properties
// listener (one a session, told of every session). A listener is told of the sessions open when it
// registers (those started after its start time), then of each session that opens, whose properties
// change and that closes, with the properties it asked for; a listener that asked for none is told only
// of closes. Every change of a session's properties by the stand-in goes through
// ChangeSessionProperties, which tells the listeners.
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Metrics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services.Definition;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        /// <summary>
        /// A listener that a session registered: the conversation its events go on, the sessions it
        /// is told of and the properties it asked for.
        /// </summary>
        private sealed class SessionEventListener
        {
            public ServerSession Session;
            public ConversationId Cid;

            /// <summary>The sessions it is told of; null for every session.</summary>
            public SessionFilter Filter;

            public List<string> Properties;

            /// <summary>Whether it is its session's older session properties listener.</summary>
            public bool IsPropertiesListener;

            public bool IsToldOf(ServerSession session) => Filter == null || Filter.Matches(session);
        }

        /// <summary>Guards the listeners, and keeps each change of a session and its events in one order.</summary>
        private readonly object sessionEventGate = new object();

        private readonly List<SessionEventListener> sessionEventListeners = new List<SessionEventListener>();

        /// <summary>
        /// The open sessions whose opening the listeners have been told of: a listener registering is
        /// told of these, and of each later one by its open event, so never of one twice.
        /// </summary>
        private readonly HashSet<ServerSession> announcedSessions = new HashSet<ServerSession>();

        private void RegisterSessionEventServices()
        {
            SessionOpened += NotifyOpened;
            Handle(StandardServices.SESSION_EVENT_REGISTRATION, (session, request, responder) =>
            {
                var registration = (SessionEventListenerRegistrationRequest)request;
                SessionFilter filter = null;
                if (registration.SessionFilter != null
                    && !SessionFilter.TryParse(registration.SessionFilter, out filter, out var errors))
                {
                    responder.Respond(new SessionEventListenerRegistrationResult(errors));
                    return;
                }
                var listener = new SessionEventListener
                {
                    Session = session,
                    Cid = registration.ConversationId,
                    Filter = filter,
                    Properties = registration.RequestedProperties?.ToList() ?? new List<string>(),
                };
                lock (sessionEventGate)
                {
                    AddListener(listener, SessionEventListenerRegistrationResult.SUCCESS, responder, registration.SessionStartTime);
                }
            });
            Handle(StandardServices.SESSION_EVENT_DEREGISTRATION, (session, request) =>
            {
                RemoveListener(session, (ConversationId)request);
                return null;
            });
            Handle(StandardServices.SESSION_PROPERTIES_REGISTRATION_2, (session, request, responder) =>
            {
                var registration = (SessionPropertiesListenerRegistrationRequest)request;
                if (registration.RequestedProperties == null)
                {
                    RemoveListener(session, registration.ConversationId);
                    responder.Respond(null);
                    return;
                }
                var listener = new SessionEventListener
                {
                    Session = session,
                    Cid = registration.ConversationId,
                    Properties = registration.RequestedProperties.ToList(),
                    IsPropertiesListener = true,
                };
                lock (sessionEventGate)
                {
                    // A session has one such listener: a new one replaces the one before.
                    sessionEventListeners.RemoveAll(each => each.Session == session && each.IsPropertiesListener);
                    AddListener(listener, null, responder, 0);
                }
            });
        }

        /// <summary>
        /// Sets and removes properties of a session and tells the listeners. Returns the values that
        /// the changed properties had before: null for one the session did not have.
        /// </summary>
        internal Dictionary<string, string> ChangeSessionProperties(
            ServerSession session,
            IReadOnlyDictionary<string, string> overwrite,
            IEnumerable<string> remove)
        {
            var previous = new Dictionary<string, string>();
            lock (sessionEventGate)
            {
                foreach (var property in overwrite)
                {
                    session.Properties.TryGetValue(property.Key, out var old);
                    if (old != property.Value)
                    {
                        previous[property.Key] = old;
                        session.Properties[property.Key] = property.Value;
                    }
                }
                foreach (var key in remove)
                {
                    if (session.Properties.TryRemove(key, out var old))
                    {
                        previous[key] = old;
                    }
                }
                if (previous.Count > 0)
                {
                    foreach (var listener in sessionEventListeners.Where(each => each.IsToldOf(session)))
                    {
                        var changed = SelectProperties(previous, listener.Properties);
                        if (changed.Count > 0)
                        {
                            SendEvents(listener, SessionPropertiesEvent.CreateUpdateEvent(
                                session.Id,
                                SessionPropertiesListenerEventType.UPDATED,
                                changed,
                                SelectProperties(session.Properties, listener.Properties)));
                        }
                    }
                }
            }
            return previous;
        }

        /// <summary>
        /// Adds a listener, answers its registration, and tells it of the open sessions started
        /// after the start time (0: all). Called under the session event gate.
        /// </summary>
        private void AddListener(SessionEventListener listener, object response, Responder responder, long startTime)
        {
            sessionEventListeners.Add(listener);
            responder.Respond(response);
            if (listener.Properties.Count == 0)
            {
                return;
            }
            SendEvents(listener, announcedSessions
                .Where(session => listener.IsToldOf(session) && StartedAfter(session, startTime))
                .Select(session => SessionPropertiesEvent.CreateOpenEvent(session.Id, SelectProperties(session.Properties, listener.Properties)))
                .ToArray());
        }

        private void RemoveListener(ServerSession session, ConversationId cid)
        {
            lock (sessionEventGate)
            {
                sessionEventListeners.RemoveAll(each => each.Session == session && each.Cid.Equals(cid));
            }
        }

        private static bool StartedAfter(ServerSession session, long startTime)
        {
            return startTime == 0
                || (session.Properties.TryGetValue(SessionProperty.START_TIME, out var started)
                    && long.TryParse(started, out var time)
                    && time > startTime);
        }

        private void NotifyOpened(ServerSession session)
        {
            lock (sessionEventGate)
            {
                announcedSessions.Add(session);
                foreach (var listener in sessionEventListeners.Where(each => each.Properties.Count > 0 && each.IsToldOf(session)))
                {
                    SendEvents(listener, SessionPropertiesEvent.CreateOpenEvent(session.Id, SelectProperties(session.Properties, listener.Properties)));
                }
                // After its open events: a session that closed already is told of at once.
                session.Closing += NotifyClosed;
            }
        }

        /// <summary>
        /// Drops the listeners of a closed session and tells the others that it closed, and why.
        /// </summary>
        private void NotifyClosed(ServerSession session)
        {
            lock (sessionEventGate)
            {
                announcedSessions.Remove(session);
                sessionEventListeners.RemoveAll(each => each.Session == session);
                foreach (var listener in sessionEventListeners.Where(each => each.IsToldOf(session)))
                {
                    SendEvents(listener, SessionPropertiesEvent.CreateCloseEvent(
                        session.Id, session.CloseReason, SelectProperties(session.Properties, listener.Properties)));
                }
            }
        }

        /// <summary>
        /// Sends events to a listener, in one batch on its conversation.
        /// </summary>
        private void SendEvents(SessionEventListener listener, params SessionPropertiesEvent[] events)
        {
            if (events.Length > 0)
            {
                SendOneWay(listener.Session, StandardServices.SESSION_PROPERTIES_EVENT_2, new SessionPropertiesEventBatch(listener.Cid, events));
            }
        }
    }
}
