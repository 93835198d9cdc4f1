/*
 * Tests named session locks against a StandInServer started for each test and disposed after it,
 * with clients connecting over ws to its port. The cases cover asking again for a held lock,
 * unlocking twice, a second session waiting behind the holder, cancelling a waiting request,
 * release when the holder closes, and which lock scope survives a dropped connection. Sequence
 * numbers from the server are compared to tell which grant came later.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.StandIn.Server;
using Xunit;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// Session locks through ISession.LockAsync on the stand-in server.
    /// </summary>
    public class SessionLocksTests : IDisposable
    {
        /// <summary>
        /// Upper bound on waiting for a grant, so a lock that is never granted fails the test
        /// instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

        private readonly StandInServer server = new StandInServer();

        public SessionLocksTests()
        {
            // xUnit makes a new instance for each test, so each test gets its own server and port.
            server.Start();
        }

        public void Dispose() => server.Dispose();

        private ISession Open() => Diffusion.Sessions.Open($"ws://127.0.0.1:{server.Port}");

        [Fact]
        public async Task LocksAndUnlocksKeepingTheScopeAsked()
        {
            var session = Open();
            // The default scope is the other one (see ASecondSessionWaitsUntilTheHolderUnlocks).
            var scope = SessionLockScope.UNLOCK_ON_CONNECTION_LOSS;

            var sessionLock = await session.LockAsync("a", scope);
            var again = await session.LockAsync("a", scope);
            var unlocked = await sessionLock.UnlockAsync();
            var relocked = await session.LockAsync("a", scope);

            // Asking again for a lock already held returns the same lock object.
            Assert.Same(sessionLock, again);
            Assert.Equal(scope, sessionLock.Scope);
            Assert.True(unlocked);
            Assert.False(sessionLock.IsOwned);
            // A second unlock reports false because the lock is no longer owned.
            Assert.False(await sessionLock.UnlockAsync());
            Assert.True(relocked.IsOwned);
            // Locking again after the unlock is a new grant, with a higher sequence than the
            // first.
            Assert.True(relocked.Sequence > sessionLock.Sequence);
            session.Close();
        }

        [Fact]
        public async Task ASecondSessionWaitsUntilTheHolderUnlocks()
        {
            var holder = Open();
            var other = Open();
            var held = await holder.LockAsync("b");

            var waiting = other.LockAsync("b");
            // A full round trip on the same session after the lock request is sent. Only after it
            // returns does the test treat the still-incomplete request as waiting.
            await other.GetSessionPropertiesAsync();
            Assert.False(waiting.IsCompleted);
            await held.UnlockAsync();
            // Unlocking passes the lock to the waiting session.
            var granted = await waiting.WaitAsync(Wait);

            // No scope was given for this lock, and its scope reads as UNLOCK_ON_SESSION_LOSS.
            Assert.Equal(SessionLockScope.UNLOCK_ON_SESSION_LOSS, held.Scope);
            Assert.True(granted.IsOwned);
            Assert.True(granted.Sequence > held.Sequence);
            holder.Close();
            other.Close();
        }

        [Fact]
        public async Task CancellingAWaitingRequestLeavesItUnqueued()
        {
            var holder = Open();
            var other = Open();
            var held = await holder.LockAsync("c");
            var cancellation = new CancellationTokenSource();

            var cancelled = other.LockAsync("c", cancellation.Token);
            await other.GetSessionPropertiesAsync();
            cancellation.Cancel();
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => cancelled.WaitAsync(Wait));
            // A second round trip after cancelling, before the holder unlocks.
            await other.GetSessionPropertiesAsync();
            await held.UnlockAsync();
            // A third session asks only after the unlock, so the sequence it gets shows whether
            // the cancelled request took a grant first.
            var third = await Open().LockAsync("c").WaitAsync(Wait);

            // Granted straight after the holder's lock: never to the cancelled request in between.
            Assert.Equal(held.Sequence + 1, third.Sequence);
            holder.Close();
            other.Close();
        }

        [Fact]
        public async Task ClosingTheHolderReleasesItsLocks()
        {
            var holder = Open();
            var other = Open();
            await holder.LockAsync("d");

            var waiting = other.LockAsync("d");
            // The holder never unlocks. Closing its session is what passes the lock to the waiting
            // request.
            holder.Close();
            var granted = await waiting.WaitAsync(Wait);

            Assert.True(granted.IsOwned);
            other.Close();
        }

        [Fact]
        public async Task LosingTheConnectionReleasesOnlyConnectionScopedLocks()
        {
            var reconnected = new SemaphoreSlim(0);
            var holder = Diffusion.Sessions
                .SessionStateChangedHandler((sender, e) =>
                {
                    // Fires on the move from recovering back to connected, which marks a finished
                    // reconnect.
                    if (e.OldState.Recovering && e.NewState.Connected) reconnected.Release();
                })
                .Open($"ws://127.0.0.1:{server.Port}");
            var connectionLock = await holder.LockAsync("e", SessionLockScope.UNLOCK_ON_CONNECTION_LOSS);
            var sessionLock = await holder.LockAsync("f", SessionLockScope.UNLOCK_ON_SESSION_LOSS);

            // Dropping the connections, unlike Close, lets the session recover, so the two scopes
            // can be told apart.
            server.DropConnections();
            // The default strategy waits 5 seconds before it reconnects.
            Assert.True(await reconnected.WaitAsync(TimeSpan.FromSeconds(60)));
            var other = Open();
            var released = await other.LockAsync("e").WaitAsync(Wait);
            var kept = other.LockAsync("f");
            // Round trip so that lock f's request would have been answered by now if f were free.
            await other.GetSessionPropertiesAsync();

            // After the reconnect, lock e has been lost and granted to the other session. Lock f
            // is still held, so the other session's request keeps waiting.
            Assert.False(connectionLock.IsOwned);
            Assert.True(released.IsOwned);
            Assert.True(sessionLock.IsOwned);
            Assert.False(kept.IsCompleted);
            holder.Close();
            other.Close();
        }
    }
}
