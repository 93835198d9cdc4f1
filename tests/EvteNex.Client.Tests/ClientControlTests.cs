using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.DiffusionCore.Exceptions;
using EvteNex.StandIn.Server;
using Xunit;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// ClientControl on the stand-in server: a controller session acting on controlled sessions.
    /// </summary>
    public class ClientControlTests : IDisposable
    {
        /// <summary>
        /// The longest time any await on a callback waits before the test fails.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);
        private readonly StandInServer server = new StandInServer();
        private readonly List<ISession> opened = new List<ISession>();
        /// <summary>
        /// Holds one semaphore per session, released when the server closes that session.
        /// </summary>
        private readonly ConcurrentDictionary<ISessionId, SemaphoreSlim> closedByServer =
            new ConcurrentDictionary<ISessionId, SemaphoreSlim>();

        public ClientControlTests()
        {
            server.Start();
        }

        public void Dispose()
        {
            opened.ForEach(session => session.Close());
            server.Dispose();
        }

        /// <summary>
        /// Properties come in name/value pairs, e.g. ("Department", "sales", "Level", "1"). An odd
        /// count runs past the end of the array. The semaphore is created and captured before the
        /// session opens, so a release that comes early is kept even though the dictionary entry is
        /// added afterwards.
        /// </summary>
        private ISession Open(params string[] properties)
        {
            var closed = new SemaphoreSlim(0);
            var factory = Diffusion.Sessions.SessionStateChangedHandler((sender, e) =>
            {
                if (e.NewState == SessionState.CLOSED_BY_SERVER) closed.Release();
            });
            for (int i = 0; i < properties.Length; i += 2)
            {
                factory = factory.Property(properties[i], properties[i + 1]);
            }
            var session = factory.Open($"ws://127.0.0.1:{server.Port}");
            closedByServer[session.SessionId] = closed;
            opened.Add(session);
            return session;
        }

        /// <summary>
        /// Yields false if the server has not closed the session within Wait; callers wrap it in
        /// Assert.True.
        /// </summary>
        private Task<bool> ClosedByServer(ISession session) => closedByServer[session.SessionId].WaitAsync(Wait);

        [Fact]
        public async Task ClosesAnotherSessionById()
        {
            var controller = Open();
            var controlled = Open();

            await controller.ClientControl.CloseAsync(controlled.SessionId);

            Assert.True(await ClosedByServer(controlled));
            // Once the session is gone, a second close of the same id fails with
            // NoSuchSessionException.
            await Assert.ThrowsAsync<NoSuchSessionException>(() => controller.ClientControl.CloseAsync(controlled.SessionId));
        }

        [Fact]
        public async Task ClosesTheSessionsAFilterSelects()
        {
            var controller = Open();
            var first = Open("Department", "sales");
            var second = Open("Department", "sales");
            var other = Open("Department", "marketing");

            var selected = await controller.ClientControl.CloseAsync("Department is 'sales'");

            // The count covers the two sales sessions only; the controller has no Department
            // property, so the filter does not select it.
            Assert.Equal(2, selected);
            Assert.True(await ClosedByServer(first));
            Assert.True(await ClosedByServer(second));
            Assert.True(other.State.Connected);
            // A filter cut off after "is" is refused with InvalidFilterException.
            await Assert.ThrowsAsync<InvalidFilterException>(() => controller.ClientControl.CloseAsync("Department is"));
        }

        [Fact]
        public async Task GetsTheRequiredPropertiesOfAnotherSession()
        {
            var controller = Open();
            var controlled = Open("Department", "sales", "Level", "1");
            var gone = Open();
            gone.Close();

            var properties = await controller.ClientControl.GetSessionPropertiesAsync(
                controlled.SessionId, new List<string> { "Department", SessionProperty.ALL_FIXED_PROPERTIES });

            Assert.Equal("sales", properties["Department"]);
            Assert.Equal(controlled.SessionId.ToString(), properties[SessionProperty.SESSION_ID]);
            // Level was not asked for, and ALL_FIXED_PROPERTIES covers only fixed properties such
            // as the session id, so Level is absent.
            Assert.False(properties.ContainsKey("Level"));
            // An unknown session is answered with a result of its own, not an error.
            await Assert.ThrowsAsync<NoSuchSessionException>(() =>
                controller.ClientControl.GetSessionPropertiesAsync(gone.SessionId, new List<string> { "Department" }));
        }

        [Fact]
        public async Task SetsPropertiesOfAnotherSessionAndGetsTheirValuesBefore()
        {
            var controller = Open();
            var controlled = Open("Department", "sales", "Region", "north");

            var before = await controller.ClientControl.SetSessionPropertiesAsync(controlled.SessionId,
                new Dictionary<string, string> { ["Department"] = "marketing", ["Level"] = "1", ["Region"] = null });
            var after = await controlled.GetSessionPropertiesAsync();

            // The result holds the values as they were before the change. Level is null because it
            // did not exist. Setting Region to null removes it, as the next asserts show.
            Assert.Equal(new Dictionary<string, string> { ["Department"] = "sales", ["Level"] = null, ["Region"] = "north" }, before);
            Assert.Equal("marketing", after["Department"]);
            Assert.Equal("1", after["Level"]);
            Assert.False(after.ContainsKey("Region"));
        }

        [Fact]
        public async Task SetsPropertiesOfTheSessionsAFilterSelectsCountingThoseChanged()
        {
            var controller = Open();
            var first = Open("Department", "sales");
            Open("Department", "sales", "Level", "1");
            var other = Open("Department", "marketing");

            var changed = await controller.ClientControl.SetSessionPropertiesAsync(
                "Department is 'sales'", new Dictionary<string, string> { ["Level"] = "1" });

            // The filter selects two sessions, but the second already has Level "1", so only the
            // first counts as changed.
            Assert.Equal(1, changed);
            Assert.Equal("1", (await first.GetSessionPropertiesAsync())["Level"]);
            Assert.False((await other.GetSessionPropertiesAsync()).ContainsKey("Level"));
            await Assert.ThrowsAsync<InvalidFilterException>(() => controller.ClientControl.SetSessionPropertiesAsync(
                "Department is", new Dictionary<string, string> { ["Level"] = "1" }));
        }

        [Fact]
        public async Task ChangesTheRolesOfAnotherSession()
        {
            var controller = Open();
            var controlled = Open();

            await controller.ClientControl.ChangeRolesAsync(controlled.SessionId, new string[0], new[] { "b", "a" });
            // The first call adds b and a; the second removes a and adds c, leaving b and c.
            await controller.ClientControl.ChangeRolesAsync(controlled.SessionId, new[] { "a" }, new[] { "c" });
            var roles = (await controlled.GetSessionPropertiesAsync())[SessionProperty.ROLES];

            // Sorted before the comparison, so the check does not depend on the order of the role
            // string.
            Assert.Equal(new[] { "b", "c" }, Diffusion.StringToRoles(roles).OrderBy(role => role));
        }

        [Fact]
        public async Task ChangesTheRolesOfTheSessionsAFilterSelectsCountingThoseChanged()
        {
            var controller = Open();
            var first = Open("Department", "sales");
            Open("Department", "sales");

            var changed = await controller.ClientControl.ChangeRolesAsync("Department is 'sales'", new string[0], new[] { "trader" });
            var again = await controller.ClientControl.ChangeRolesAsync("Department is 'sales'", new string[0], new[] { "trader" });

            Assert.Equal(2, changed);
            // The second call finds "trader" already present on both sessions, so nothing changes
            // and the count is 0.
            Assert.Equal(0, again);
            Assert.Equal(new[] { "trader" }, Diffusion.StringToRoles((await first.GetSessionPropertiesAsync())[SessionProperty.ROLES]));
            await Assert.ThrowsAsync<InvalidFilterException>(() =>
                controller.ClientControl.ChangeRolesAsync("Department is", new string[0], new[] { "trader" }));
        }

        [Fact]
        public async Task SetsTheConflationOfAnotherSessionAndOfTheSessionsAFilterSelects()
        {
            var controller = Open();
            var controlled = Open("Department", "sales");
            Open("Department", "marketing");

            await controller.ClientControl.SetConflatedAsync(controlled.SessionId, true);
            var selected = await controller.ClientControl.SetConflatedAsync("Department is 'sales' or Department is 'marketing'", false);

            // The "or" filter selects both the sales and the marketing session.
            Assert.Equal(2, selected);
            await Assert.ThrowsAsync<InvalidFilterException>(() => controller.ClientControl.SetConflatedAsync("Department is", false));
        }

        [Fact]
        public async Task ASessionEventListenerSeesTheSessionsItsFilterSelectsOpenChangeAndClose()
        {
            var controller = Open();
            var before = Open("Department", "sales");
            var events = new EventStream();
            var parameters = Diffusion.NewSessionEventParametersBuilder()
                .Filter("Department is 'sales'")
                .Properties("Department", "Level")
                .Build();

            var registration = await controller.ClientControl.AddSessionEventListenerAsync(events, parameters);
            // The first event reports the sales session that was already open at registration, as
            // an open event.
            var existing = await events.Next();
            Open("Department", "marketing");
            var controlled = Open("Department", "sales");
            // The marketing session does not match the filter, so the next event is the sales
            // session opening.
            var opening = await events.Next();
            await controller.ClientControl.SetSessionPropertiesAsync(controlled.SessionId, new Dictionary<string, string> { ["Level"] = "2" });
            var change = await events.Next();
            controlled.Close();
            var closing = await events.Next();
            await registration.CloseAsync();

            Assert.Equal(before.SessionId, existing.SessionId);
            Assert.True(existing.IsOpenEvent);
            // Only the requested properties the session has are reported; "before" has no Level.
            Assert.Equal(new Dictionary<string, string> { ["Department"] = "sales" }, existing.Properties);
            Assert.Equal(controlled.SessionId, opening.SessionId);
            Assert.Equal(SessionEventStreamEventType.PROPERTIES, change.SessionEventStreamEventType);
            Assert.Equal(new Dictionary<string, string> { ["Department"] = "sales", ["Level"] = "2" }, change.Properties);
            // ChangedProperties holds the previous values of the changed properties: Level did not
            // exist before.
            Assert.Equal(new Dictionary<string, string> { ["Level"] = null }, change.ChangedProperties);
            Assert.Equal(SessionEventStreamEventState.CLOSED, closing.SessionEventStreamEventState);
            Assert.Equal(CloseReason.CLOSED_BY_CLIENT, closing.CloseReason);
            // Closing the registration calls OnClose and sends no further events, so the inbox is
            // now empty.
            Assert.True(events.Closed);
            Assert.True(events.IsEmpty);
            // Here a malformed filter is reported as ErrorReportsException, not
            // InvalidFilterException.
            await Assert.ThrowsAsync<ErrorReportsException>(() => controller.ClientControl.AddSessionEventListenerAsync(
                new EventStream(), Diffusion.NewSessionEventParametersBuilder().Filter("Department is").Build()));
        }

        [Fact]
        public async Task TheSessionPropertiesListenerSeesAnotherSessionOpenChangeAndClose()
        {
            var controller = Open();
            var listener = new PropertiesListener();

            // Registration is not awaited; the listener's OnRegistered releases Registered, which
            // the next line waits on.
            controller.ClientControl.SetSessionPropertiesListener(listener, "Department");
            Assert.True(await listener.Registered.WaitAsync(Wait));
            // The first report is the controller session itself, already open.
            var existing = await listener.Next();
            var controlled = Open("Department", "sales");
            var opening = await listener.Next();
            await controller.ClientControl.SetSessionPropertiesAsync(controlled.SessionId, new Dictionary<string, string> { ["Department"] = "marketing" });
            var change = await listener.Next();
            await controller.ClientControl.CloseAsync(controlled.SessionId);
            var closing = await listener.Next();

            Assert.Equal(("open", controller.SessionId), (existing.Kind, existing.SessionId));
            Assert.Equal(("open", controlled.SessionId, "sales"), (opening.Kind, opening.SessionId, opening.Properties["Department"]));
            Assert.Equal(("update", "marketing", "sales"), (change.Kind, change.Properties["Department"], change.Previous["Department"]));
            // The close carries the last property values, and the reason is CLOSED_BY_CONTROLLER
            // because the controller closed the session.
            Assert.Equal(("close", "marketing", CloseReason.CLOSED_BY_CONTROLLER), (closing.Kind, closing.Properties["Department"], closing.Reason));
        }

        [Fact]
        public async Task AQueueEventHandlerIsRegisteredAndClosed()
        {
            var controller = Open();
            var handler = new QueueEventStream();

            var registration = await controller.ClientControl.SetQueueEventHandlerAsync(handler);
            await registration.CloseAsync();

            // Closing the registration calls the handler's OnClose.
            Assert.True(handler.Closed);
        }

        [Fact]
        public async Task GetsTheLocksThatSessionsHold()
        {
            var controller = Open();
            var controlled = Open();
            var held = await controlled.LockAsync("a");
            // Lock "b" is taken and released at once, so only "a" is still held.
            await (await controlled.LockAsync("b")).UnlockAsync();

            var details = await controller.ClientControl.GetSessionLockAsync("a");
            var free = await controller.ClientControl.GetSessionLockAsync("b");
            var all = await controller.ClientControl.GetSessionLocksAsync();

            Assert.Equal((controlled.SessionId, held.Sequence), (details.SessionId, details.Sequence));
            // A lock that no session holds comes back as null.
            Assert.Null(free);
            Assert.Equal(new[] { "a" }, all.Keys);
        }

        /// <summary>Collects what arrives; <see cref="Next"/> waits for the next one.</summary>
        private class Inbox<T>
        {
            private readonly ConcurrentQueue<T> items = new ConcurrentQueue<T>();
            private readonly SemaphoreSlim arrived = new SemaphoreSlim(0);

            public bool IsEmpty => items.IsEmpty;

            public async Task<T> Next()
            {
                // Fails the test if nothing arrives within Wait. A successful wait means one Add
                // has already enqueued its item, so the dequeue finds it.
                Assert.True(await arrived.WaitAsync(Wait));
                items.TryDequeue(out var next);
                return next;
            }

            protected void Add(T item)
            {
                // The item is enqueued before the release, so a waiter that wakes always finds it
                // in the queue.
                items.Enqueue(item);
                arrived.Release();
            }
        }

        private sealed class EventStream : Inbox<ISessionEventStreamEvent>, ISessionEventStream
        {
            public bool Closed { get; private set; }

            public void OnSessionEvent(ISessionEventStreamEvent sessionEventStreamEvent) => Add(sessionEventStreamEvent);

            public void OnClose() => Closed = true;

            public void OnError(ErrorReason errorReason)
            {
            }
        }

        /// <summary>
        /// Kind says which callback ran. Previous is set only for "update" and Reason only for
        /// "close".
        /// </summary>
        private sealed class Seen
        {
            public string Kind;
            public ISessionId SessionId;
            public IDictionary<string, string> Properties;
            public IDictionary<string, string> Previous;
            public CloseReason Reason;
        }

        /// <summary>Collects what the older session properties listener is told.</summary>
        private sealed class PropertiesListener : Inbox<Seen>, ISessionPropertiesListener
        {
            public SemaphoreSlim Registered { get; } = new SemaphoreSlim(0);

            public void OnSessionOpen(ISessionId sessionId, IDictionary<string, string> properties) =>
                Add(new Seen { Kind = "open", SessionId = sessionId, Properties = properties });

            public void OnSessionEvent(ISessionId sessionId, SessionPropertiesListenerEventType? eventType,
                IDictionary<string, string> properties, IDictionary<string, string> previousValues) =>
                Add(new Seen { Kind = "update", SessionId = sessionId, Properties = properties, Previous = previousValues });

            public void OnSessionClose(ISessionId sessionId, IDictionary<string, string> properties, CloseReason closeReason) =>
                Add(new Seen { Kind = "close", SessionId = sessionId, Properties = properties, Reason = closeReason });

            public void OnRegistered(IRegistration registration) => Registered.Release();

            public void OnClose()
            {
            }

            public void OnError(ErrorReason errorReason)
            {
            }
        }

        private sealed class QueueEventStream : IQueueEventStream
        {
            public bool Closed { get; private set; }

            public void OnUpperThresholdCrossed(ISessionId client, IMessageQueuePolicy policy)
            {
            }

            public void OnLowerThresholdCrossed(ISessionId client, IMessageQueuePolicy policy)
            {
            }

            public void OnClose() => Closed = true;

            public void OnError(ErrorReason errorReason)
            {
            }
        }
    }
}
