/*
 * Tracks named session locks for one session: LockAsync sends an acquire request through a service
 * reference, records the granted lock under its name and returns a handle whose unlock sends a
 * release request and drops the entry. The locks dictionary and request counter are guarded by
 * locker, while each handle's owned flag and the failover conversation id change through
 * Interlocked. A session-state listener flags connection-loss-scoped locks released when recovery
 * begins, opens a conversation whose error callback releases every lock, answers it once the
 * session is active again, and releases all locks when the session closes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Session.Locks
{
    /// <summary>
    /// Session locks.
    /// </summary>
    internal sealed class SessionLocks
    {
        /// <summary>
        /// Acquire, cancel and release services, obtained once from the session's service locator
        /// in the constructor.
        /// </summary>
        private readonly IServiceReference acquireLock;
        private readonly IServiceReference cancelLockRequest;
        private readonly IServiceReference releaseLock;

        /// <summary>
        /// Guards locks and nextRequestId; every access to either happens inside lock (locker).
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Latest SessionLock per lock name; an entry can remain after being flagged released,
        /// until it is replaced or removed.
        /// </summary>
        private readonly Dictionary<string, SessionLock> locks = new Dictionary<string, SessionLock>();

        /// <summary>
        /// Set when recovery starts and taken back out on CONNECTED_ACTIVE; read and written only
        /// through Interlocked.
        /// </summary>
        private ConversationId failoverDetectionId;
        private long nextRequestId;

        public SessionLocks(IInternalSession internalSession)
        {
            if (internalSession == null)
            {
                throw new ArgumentNullException(nameof(internalSession));
            }

            var serviceLocator = internalSession.ServiceLocator;
            acquireLock = serviceLocator.ObtainService(StandardServices.ACQUIRE_SESSION_LOCK);
            cancelLockRequest = serviceLocator.ObtainService(StandardServices.CANCEL_ACQUIRE_SESSION_LOCK);
            releaseLock = serviceLocator.ObtainService(StandardServices.RELEASE_SESSION_LOCK);
            internalSession.AddListener(new SessionListener((oldState, newState) =>
            {
                // Connection-loss-scoped locks are only flagged, not removed, so a later LockAsync
                // for that name sees IsOwned false and asks the server again.
                if (newState == SessionState.RECOVERING_RECONNECT)
                {
                    lock (locker)
                    {
                        foreach (var sessionLock in locks.Values)
                        {
                            if (sessionLock.Scope == SessionLockScope.UNLOCK_ON_CONNECTION_LOSS)
                            {
                                sessionLock.SetReleased();
                            }
                        }
                    }

                    // Stores the new conversation only when none is already recorded; if its error
                    // callback runs, every lock is released and the map cleared, while a normal
                    // response just returns Done.
                    Interlocked.CompareExchange(
                        ref failoverDetectionId,
                        internalSession.Conversations.NewConversation(
                            new ResponseHandler<object>(
                                null,
                                (cid, obj) => ResponseResult.Done,
                                (cid, ex) => ReleaseAllLocks())),
                        null);
                }
                else if(newState == SessionState.CONNECTED_ACTIVE)
                {
                    // Exchange both takes and clears the id, so only one listener call answers a
                    // given recovery conversation.
                    var conversationId = Interlocked.Exchange(ref failoverDetectionId, null);
                    if (conversationId != null)
                    {
                        internalSession.Conversations.RespondIfPresent(conversationId, null);
                    }
                }
                else if (newState.Closed)
                {
                    // On any closed state every handle is flagged released and the map emptied.
                    ReleaseAllLocks();
                }
            }));
        }

        /// <summary>
        /// Flags each stored handle released and clears the map without any release request; those
        /// handles then report IsOwned false and their UnlockAsync returns false without contacting
        /// the server.
        /// </summary>
        private void ReleaseAllLocks()
        {
            lock (locker)
            {
                foreach (var sessionLock in locks.Values)
                {
                    sessionLock.SetReleased();
                }

                locks.Clear();
            }
        }

        public async Task<ISessionLock> LockAsync(
            string lockName, SessionLockScope scope, CancellationToken cancellationToken)
        {
            if (lockName == null)
            {
                throw new ArgumentNullException(nameof(lockName));
            }
            // Rejects scopes above UNLOCK_ON_CONNECTION_LOSS, the same bound the serializers
            // enforce when decoding.
            if (scope > SessionLockScope.UNLOCK_ON_CONNECTION_LOSS)
            {
                throw new ArgumentException($"Invalid session lock scope {scope}.", nameof(scope));
            }

            var requestId = 0L;
            lock(locker)
            {
                // An owned lock of the same name is returned as is, with no server request, so
                // repeated calls share one handle.
                if (locks.TryGetValue(lockName, out var sessionLock)
                    && sessionLock.IsOwned)
                {
                    return sessionLock;
                }

                // Taken under locker so concurrent calls get distinct ids; the first request gets
                // 0.
                requestId = nextRequestId++;
            }

            var request = new SessionLockRequest(lockName, requestId, scope);
            var completionSource = new TaskCompletionSource<ISessionLock>();
            // Cancelling the token only cancels the caller's task; the acquire request below is
            // sent with CancellationToken.None and its result is still handled.
            var cancellation = cancellationToken.Register(() => completionSource.TrySetCanceled());
            _ = acquireLock.SendRequestAsync<SessionLockAcquisition>(request, CancellationToken.None)
                .ContinueWith(antecedent =>
                {
                    if (antecedent.IsFaulted)
                    {
                        // Surfaces the first inner exception instead of the AggregateException
                        // wrapper.
                        completionSource.TrySetException(antecedent.Exception.InnerException);
                    }
                    else
                    {
                        SessionLock sessionLock = null;
                        var acquisition = antecedent.Result;
                        lock (locker)
                        {
                            // A stored handle with a different sequence belongs to an earlier
                            // acquisition, so it is flagged released and replaced; a matching
                            // sequence reuses it. Example: stored sequence 4 and acquired sequence
                            // 5 give a new handle, and the old one reports IsOwned false.
                            if (locks.TryGetValue(lockName, out var existingSessionLock))
                            {
                                if (existingSessionLock.Sequence != acquisition.Sequence)
                                {
                                    existingSessionLock.SetReleased();
                                    sessionLock = new SessionLock(this, acquisition);
                                    locks[lockName] = sessionLock;
                                }
                                else
                                {
                                    sessionLock = existingSessionLock;
                                }
                            }
                            else
                            {
                                sessionLock = new SessionLock(this, acquisition);
                                locks.Add(lockName, sessionLock);
                            }
                        }

                        if (!completionSource.TrySetResult(sessionLock))
                        {
                            // A request task was cancelled while this task was performing
                            // acquisition. We need to release the lock now.
                            sessionLock.UnlockAsync();
                        }
                    }
                });

            try
            {
                return await completionSource.Task.ConfigureAwait(false);
            }
            catch (TaskCanceledException)
            {
                // The cancellation is sent without waiting for a reply, carrying the name and
                // request id so the pending acquire can be identified; the exception is then
                // rethrown to the caller.
                var cancelRequest = new SessionLockRequestCancellation(lockName, requestId);
                _ = cancelLockRequest.SendRequestAsync<object>(cancelRequest, CancellationToken.None);
                throw;
            }
            finally
            {
                // Runs on every path so the token registration does not outlive this call.
                cancellation.Dispose();
            }
        }

        /// <summary>
        /// Release the requested lock.
        /// </summary>
        /// <param name="sessionLock">The lock to release.</param>
        /// <param name="cancellationToken">The cancellaction token.</param>
        private async Task<bool> UnlockAsync(SessionLock sessionLock, CancellationToken cancellationToken)
        {
            // Only remove itself if the current lock. It may have been replaced
            // if a new lock with a different sequence has been acquired.
            try
            {
                // The release request carries the whole acquisition: name, sequence and scope.
                return await releaseLock.SendRequestAsync<bool>(sessionLock.Acquisition, cancellationToken)
                    .ConfigureAwait(false);
            }
            finally
            {
                // In finally so the entry is dropped even if the release request fails or is
                // cancelled; == here is a reference comparison, not the overridden Equals, so an
                // equal but different handle stays.
                lock (locker)
                {
                    if (locks.TryGetValue(sessionLock.Name, out var storedLock)
                        && storedLock == sessionLock)
                    {
                        locks.Remove(sessionLock.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Handle returned by LockAsync; owned starts at 1 and only ever moves to 0.
        /// </summary>
        private sealed class SessionLock : ISessionLock
        {
            /// <summary>
            /// Weak, so a handle does not keep the registry alive; once the registry is collected,
            /// UnlockAsync returns false without sending anything.
            /// </summary>
            private readonly WeakReference<SessionLocks> parent;

            public string Name => Acquisition.LockName;

            public long Sequence => Acquisition.Sequence;

            public bool IsOwned => owned > 0;

            public SessionLockScope Scope => Acquisition.Scope;

            public SessionLockAcquisition Acquisition { get; }

            /// <summary>
            /// 1 if owned, 0 if released.
            /// </summary>
            private int owned = 1;

            public SessionLock(SessionLocks parent, SessionLockAcquisition acquisition)
            {
                this.parent = new WeakReference<SessionLocks>(parent);
                Acquisition = acquisition;
            }

            public Task<bool> UnlockAsync()
            {
                return UnlockAsync(CancellationToken.None);
            }

            public Task<bool> UnlockAsync(CancellationToken cancellationToken)
            {

                // Only a call that moves owned from 1 to 0 sends a release; a second unlock, or
                // one after SetReleased, returns false. The flag is cleared even if the registry
                // is gone.
                if (Interlocked.Exchange(ref owned, 0) == 1
                    && parent.TryGetTarget(out var locks))
                {
                    return locks.UnlockAsync(this, cancellationToken);
                }
                return Task.FromResult(false);
            }

            /// <summary>
            /// Clears ownership locally and sends nothing to the server.
            /// </summary>
            public void SetReleased() => Interlocked.Exchange(ref owned, 0);

            /// <summary>
            /// Handles are equal when their acquisitions match in name, sequence and scope, even if
            /// they are different objects.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (this == obj)
                {
                    return true;
                }

                return obj is SessionLock sessionLock
                    && Acquisition.Equals(sessionLock.Acquisition);
            }

            public override int GetHashCode() => Acquisition.GetHashCode();

            public override string ToString() =>
                $"{nameof(SessionLock)}[Name={Name}, Sequence={Sequence}, Scope={Scope}, Owned={IsOwned}]";
        }
    }
}
