// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its session locks: it grants a named lock to one session at a time
// (each grant with the lock's next sequence number), queues the other sessions' requests in the order
// they came until the lock is released, drops a queued request that is cancelled, and releases a
// session's locks when it closes, and its connection-scoped locks when its connection is lost.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Session.Locks;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        private readonly object lockGate = new object();

        /// <summary>The locks by name; a lock stays here after its release to keep its sequence.</summary>
        private readonly Dictionary<string, ServerLock> locksByName = new Dictionary<string, ServerLock>();

        /// <summary>The sessions whose close and connection loss release their locks.</summary>
        private readonly ConcurrentDictionary<ServerSession, bool> lockingSessions =
            new ConcurrentDictionary<ServerSession, bool>();

        partial void RegisterLockServices()
        {
            Handle(StandardServices.ACQUIRE_SESSION_LOCK, (session, request, responder) =>
                AcquireLock(session, (SessionLockRequest)request, responder));
            Handle(StandardServices.CANCEL_ACQUIRE_SESSION_LOCK, (session, request) =>
            {
                var cancellation = (SessionLockRequestCancellation)request;
                lock (lockGate)
                {
                    // A request that was granted already is no longer queued: the client releases it.
                    if (locksByName.TryGetValue(cancellation.LockName, out var serverLock))
                    {
                        serverLock.Waiters.RemoveAll(waiter =>
                            waiter.Session == session && waiter.RequestId == cancellation.RequestId);
                    }
                }
                return null;
            });
            Handle(StandardServices.RELEASE_SESSION_LOCK, (session, request) =>
            {
                var acquisition = (SessionLockAcquisition)request;
                List<LockGrant> grants;
                lock (lockGate)
                {
                    if (!locksByName.TryGetValue(acquisition.LockName, out var serverLock)
                        || serverLock.Owner != session
                        || serverLock.Sequence != acquisition.Sequence)
                    {
                        return false;
                    }
                    grants = new List<LockGrant> { Release(serverLock) };
                }
                Respond(grants);
                return true;
            });
        }

        /// <summary>
        /// Whether the session holds the named lock with the given sequence: the check of a lock
        /// constraint (name and sequence) on an update the session sends.
        /// </summary>
        internal bool IsLockHeld(string name, long sequence, ServerSession owner)
        {
            lock (lockGate)
            {
                return locksByName.TryGetValue(name, out var serverLock)
                    && serverLock.Owner == owner
                    && serverLock.Sequence == sequence;
            }
        }

        private void AcquireLock(ServerSession session, SessionLockRequest request, Responder responder)
        {
            if (lockingSessions.TryAdd(session, true))
            {
                session.Closing += ReleaseLocksOf;
                session.Disconnected += ReleaseConnectionLocksOf;
            }
            SessionLockAcquisition granted = null;
            lock (lockGate)
            {
                if (!locksByName.TryGetValue(request.LockName, out var serverLock))
                {
                    serverLock = new ServerLock(request.LockName);
                    locksByName.Add(request.LockName, serverLock);
                }
                if (serverLock.Owner == null && !session.Closed)
                {
                    granted = Grant(serverLock, session, request.Scope);
                }
                else if (serverLock.Owner == session)
                {
                    // The session holds it already: the same acquisition again.
                    granted = new SessionLockAcquisition(serverLock.Name, serverLock.Sequence, serverLock.Scope);
                }
                else
                {
                    serverLock.Waiters.Add(new LockWaiter(session, request.RequestId, request.Scope, responder));
                }
            }
            if (granted != null)
            {
                responder.Respond(granted);
            }
        }

        /// <summary>
        /// Releases every lock of a closed session and drops its queued requests.
        /// </summary>
        private void ReleaseLocksOf(ServerSession session)
        {
            lockingSessions.TryRemove(session, out _);
            ReleaseWhere(serverLock => serverLock.Owner == session, session);
        }

        /// <summary>
        /// Releases the locks that a session holds with the connection-loss scope.
        /// </summary>
        private void ReleaseConnectionLocksOf(ServerSession session)
        {
            ReleaseWhere(
                serverLock => serverLock.Owner == session && serverLock.Scope == SessionLockScope.UNLOCK_ON_CONNECTION_LOSS,
                null);
        }

        private void ReleaseWhere(System.Func<ServerLock, bool> held, ServerSession dropWaitersOf)
        {
            var grants = new List<LockGrant>();
            lock (lockGate)
            {
                foreach (var serverLock in locksByName.Values)
                {
                    serverLock.Waiters.RemoveAll(waiter => waiter.Session == dropWaitersOf);
                    if (held(serverLock))
                    {
                        grants.Add(Release(serverLock));
                    }
                }
            }
            Respond(grants);
        }

        /// <summary>
        /// Frees a lock and grants it to the first queued request of a session still open. Called
        /// under the lock gate; the grant is answered after leaving it.
        /// </summary>
        private LockGrant Release(ServerLock serverLock)
        {
            serverLock.Owner = null;
            while (serverLock.Waiters.Count > 0)
            {
                var waiter = serverLock.Waiters[0];
                serverLock.Waiters.RemoveAt(0);
                if (!waiter.Session.Closed)
                {
                    return new LockGrant(waiter.Responder, Grant(serverLock, waiter.Session, waiter.Scope));
                }
            }
            return null;
        }

        private static SessionLockAcquisition Grant(ServerLock serverLock, ServerSession session, SessionLockScope scope)
        {
            serverLock.Owner = session;
            serverLock.Scope = scope;
            serverLock.Sequence++;
            return new SessionLockAcquisition(serverLock.Name, serverLock.Sequence, scope);
        }

        private static void Respond(IEnumerable<LockGrant> grants)
        {
            foreach (var grant in grants.Where(grant => grant != null))
            {
                grant.Responder.Respond(grant.Acquisition);
            }
        }

        /// <summary>A named lock: its holder, the scope it was granted with, and the queued requests.</summary>
        private sealed class ServerLock
        {
            public ServerLock(string name)
            {
                Name = name;
            }

            public string Name { get; }

            /// <summary>The sequence of the last grant; the first grant is 1.</summary>
            public long Sequence { get; set; }

            /// <summary>The holder; null when the lock is free.</summary>
            public ServerSession Owner { get; set; }

            public SessionLockScope Scope { get; set; }

            public List<LockWaiter> Waiters { get; } = new List<LockWaiter>();
        }

        /// <summary>A queued request, answered when the lock is granted to it.</summary>
        private sealed class LockWaiter
        {
            public LockWaiter(ServerSession session, long requestId, SessionLockScope scope, Responder responder)
            {
                Session = session;
                RequestId = requestId;
                Scope = scope;
                Responder = responder;
            }

            public ServerSession Session { get; }
            public long RequestId { get; }
            public SessionLockScope Scope { get; }
            public Responder Responder { get; }
        }

        /// <summary>A grant made under the lock gate, answered after leaving it.</summary>
        private sealed class LockGrant
        {
            public LockGrant(Responder responder, SessionLockAcquisition acquisition)
            {
                Responder = responder;
                Acquisition = acquisition;
            }

            public Responder Responder { get; }
            public SessionLockAcquisition Acquisition { get; }
        }
    }
}
