/*
 * Keeps the client's table of named session locks and drives the acquire, cancel and release
 * service requests for them. LockAsync either returns an owned entry from the table or sends an
 * acquire request, records the server's acquisition and hands back a SessionLock. Each SessionLock
 * releases itself through its parent's UnlockAsync, which drops its table entry. A session
 * listener marks locks released on connection loss or close, and every access to the table happens
 * under the shared locker object.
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

namespace EvteNex.ClientInterface.Session
{
    /// <summary>
    /// Track/manage session-specific locks.
    /// </summary>
    internal sealed class SessionLocks
    {
        /// <summary>
        /// Guards locks and nextRequestId; it is taken by LockAsync, its continuation, UnlockAsync,
        /// ReleaseAllLocks and the session listener.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Maps a lock name to the latest SessionLock for it, one entry per name. An entry can stay
        /// after being marked released until it is replaced or removed.
        /// </summary>
        private readonly Dictionary<string, SessionLock> locks
            = new Dictionary<string, SessionLock>();

        private readonly IServiceReference acquireLock;
        private readonly IServiceReference cancelLockRequest;
        private readonly IServiceReference releaseLock;
        /// <summary>
        /// Holds the conversation created on entering RECOVERING_RECONNECT; it is taken out again
        /// when the session becomes CONNECTED_ACTIVE.
        /// </summary>
        private ConversationId failoverDetectionId;
        /// <summary>
        /// Request id source, read and incremented under locker so concurrent LockAsync calls get
        /// distinct ids, starting at 0.
        /// </summary>
        private long nextRequestId;

        public SessionLocks(IInternalSession internalSession)
        {
            if (internalSession == null)
            {
                throw new ArgumentNullException(nameof(internalSession));
            }

            var serviceLocator = internalSession.ServiceLocator;

            acquireLock = serviceLocator.ObtainService(
                StandardServices.ACQUIRE_SESSION_LOCK);
            cancelLockRequest = serviceLocator.ObtainService(
                StandardServices.CANCEL_ACQUIRE_SESSION_LOCK);
            releaseLock = serviceLocator.ObtainService(
                StandardServices.RELEASE_SESSION_LOCK);

            internalSession.AddListener(new SessionListener(
                onSessionStateChanged: (oldState, newState) =>
            {
                // Only UNLOCK_ON_CONNECTION_LOSS locks are marked released here, and they remain
                // in the table. A later LockAsync for the same name sees IsOwned false and asks
                // the server again.
                if (newState == SessionState.RECOVERING_RECONNECT)
                {
                    // As soon as we detect connection loss, release all
                    // locks scoped with UNLOCK_ON_CONNECTION_LOSS scope
                    lock (locker)
                    {
                        foreach (var sessionLock in locks.Values)
                        {
                            if (
                                sessionLock.Scope
                                    == SessionLockScope.UNLOCK_ON_CONNECTION_LOSS)
                            {
                                sessionLock.SetReleased();
                            }
                        }
                    }

                    // Stores the new conversation only if none is already stored. Its exceptional
                    // handler releases every lock and clears the table, while its done handler
                    // only reports Done.
                    Interlocked.CompareExchange(
                        ref failoverDetectionId,
                        internalSession.Conversations.NewConversation(
                            new ResponseHandler<object>(
                                processResponse: null,
                                doneResponse: (cid, obj) =>
                                {
                                    return ResponseResult.Done;
                                },
                                exceptionalResponse: (cid, ex) =>
                                {
                                    ReleaseAllLocks();
                                })),
                        null);
                }
                else if (newState == SessionState.CONNECTED_ACTIVE)
                {
                    // Taking the id out atomically means only one transition answers that
                    // conversation, which is answered with a null response.
                    var cid = Interlocked.Exchange(
                        ref failoverDetectionId,
                        null);

                    if (cid != null)
                    {
                        internalSession.Conversations.RespondIfPresent(
                            cid,
                            null);
                    }
                }
                else if (newState.Closed)
                {
                    // Once the session is closed no lock survives: each is marked released and the
                    // table is emptied.
                    ReleaseAllLocks();
                }
            }));
        }

        /// <summary>
        /// Because each lock is marked released before the table is cleared, a caller still holding
        /// a SessionLock gets false from UnlockAsync and no release request is sent.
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
            string lockName,
            SessionLockScope scope,
            CancellationToken cancellationToken)
        {
            if (lockName == null)
            {
                throw new ArgumentNullException(nameof(lockName));
            }

            // Rejects scopes above UNLOCK_ON_CONNECTION_LOSS, the same bound the serializers
            // enforce on the wire.
            if (scope > SessionLockScope.UNLOCK_ON_CONNECTION_LOSS)
            {
                throw new ArgumentException(
                    $"Invalid session lock scope {scope}.",
                    nameof(scope));
            }

            var requestId = 0L;

            lock (locker)
            {
                // Check whether we already own the session lock.
                if (
                    locks.TryGetValue(lockName, out var lockValue)
                        && lockValue.IsOwned)
                {
                    // An already owned lock is returned as is, with no server round trip.
                    return lockValue;
                }

                // The id is taken under the lock so each call gets its own, and it is kept in an
                // outer variable so the cancellation path can name the same request.
                requestId = nextRequestId;
                nextRequestId++;
            }

            var request = new SessionLockRequest(
                lockName,
                requestId,
                scope);
            var completionSource = new TaskCompletionSource<ISessionLock>();
            // Cancellation only completes the task. The acquire request itself is sent with
            // CancellationToken.None and runs on, so a late result is handled in the continuation.
            var cancellation = cancellationToken.Register(
                () => completionSource.TrySetCanceled());

            // Asynchronously perform acquire request
            acquireLock.SendRequestAsync<SessionLockAcquisition>(
                    request,
                    CancellationToken.None)
                .ContinueWith(antecedent =>
                {
                    if (antecedent.IsFaulted)
                    {
                        // The AggregateException is unwrapped so the awaiting caller sees the
                        // original exception.
                        completionSource.TrySetException(
                            antecedent.Exception.InnerException);
                    }
                    else
                    {
                        var lockValue = (SessionLock)null;
                        var response = antecedent.Result;

                        lock (locker)
                        {
                            // Check if the response corresponds to an existing session lock.
                            if (locks.TryGetValue(lockName, out var currentValue))
                            {
                                // For example, if the table holds sequence 3 and the server
                                // answers 5, the stale lock is marked released and replaced. If
                                // both are 5, the existing object is returned.
                                if (currentValue.Sequence != response.Sequence)
                                {
                                    // We've lost a connection and regained it; release the
                                    // stale session lock and create a new one
                                    currentValue.SetReleased();

                                    lockValue = new SessionLock(
                                        this,
                                        response);

                                    locks[lockName] = lockValue;
                                }
                                else
                                {
                                    lockValue = currentValue;
                                }
                            }
                            else
                            {
                                lockValue = new SessionLock(this, response);
                                locks.Add(lockName, lockValue);
                            }
                        }

                        // First result wins. If we have already been cancelled, release the session lock
                        if (!completionSource.TrySetResult(lockValue))
                        {
                            // Cancellation won the race, so the lock the server granted is handed
                            // back at once; the returned task is not awaited.
                            lockValue.UnlockAsync();
                        }
                    }
                });

            try
            {
                // A cancelled completion source makes this await throw TaskCanceledException,
                // handled below; a faulted acquire rethrows its unwrapped exception.
                return await completionSource.Task
                    .ConfigureAwait(false);
            }
            catch (TaskCanceledException)
            {
                var cancel = new SessionLockRequestCancellation(
                    lockName,
                    requestId);

                // The cancel request names the same lock and request id and is sent without
                // awaiting, then the cancellation is rethrown to the caller.
                cancelLockRequest.SendRequestAsync<object>(
                    cancel,
                    CancellationToken.None);

                throw;
            }
            finally
            {
                // Unregisters the token callback on every exit path: success, fault or
                // cancellation.
                cancellation.Dispose();
            }
        }

        /// <summary>
        /// Sends the lock's original acquisition to the release service and returns the server's
        /// bool answer.
        /// </summary>
        private async Task<bool> UnlockAsync(
            SessionLock sessionLock,
            CancellationToken cancellationToken)
        {
            try
            {
                var response = await releaseLock
                    .SendRequestAsync<bool>(
                        sessionLock.Acquisition,
                        cancellationToken)
                    .ConfigureAwait(false);

                return response;
            }
            finally
            {
                lock (locker)
                {
                    // SessionLock has no == overload, so this is a reference check. A newer lock
                    // stored under the same name by a reacquire is kept, and the finally block
                    // removes this entry even when the release request fails.
                    if (
                        locks.TryGetValue(sessionLock.Name, out var lockValue)
                            && lockValue == sessionLock)
                    {
                        locks.Remove(sessionLock.Name);
                    }
                }
            }
        }

        private sealed class SessionLock : ISessionLock
        {
            /// <summary>
            /// Held weakly so a lock kept by caller code does not keep the SessionLocks instance
            /// alive; if the parent has been collected, UnlockAsync returns false.
            /// </summary>
            private readonly WeakReference<SessionLocks> parent;
            /// <summary>
            /// 1 while owned and 0 once released; it starts at 1 because a SessionLock is only
            /// built from a server acquisition.
            /// </summary>
            private int owned = 1;
            public string Name => Acquisition.LockName;

            public long Sequence => Acquisition.Sequence;

            public bool IsOwned => owned > 0;

            public SessionLockScope Scope => Acquisition.Scope;

            public SessionLockAcquisition Acquisition { get; }

            public SessionLock(
                SessionLocks parent,
                SessionLockAcquisition acquisition)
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
                // The swap lets only the first caller that sees 1 send a release; later calls, or
                // calls after SetReleased, get false. The flag is cleared even when the parent is
                // gone.
                if (
                    Interlocked.Exchange(ref owned, 0) == 1
                        && parent.TryGetTarget(out var actualParent))
                {
                    return actualParent.UnlockAsync(this, cancellationToken);
                }
                else
                {
                    return Task.FromResult(false);
                }
            }

            public void SetReleased()
            {
                // Clears the flag locally only and sends no release request, so a later
                // UnlockAsync returns false.
                Interlocked.Exchange(ref owned, 0);
            }

            public override bool Equals(object obj)
            {
                if (this == obj)
                {
                    return true;
                }

                if (obj is SessionLock value)
                {
                    // Equality delegates to the acquisitions, though the table check in
                    // UnlockAsync uses reference identity instead.
                    return Acquisition.Equals(value.Acquisition);
                }
                else
                {
                    return false;
                }
            }

            public override int GetHashCode()
            {
                return Acquisition.GetHashCode();
            }

            public override string ToString()
                => $"{nameof(SessionLock)}[Name={Name}, Sequence={Sequence}, Scope={Scope}, Owned={IsOwned}]";
        }
    }
}
