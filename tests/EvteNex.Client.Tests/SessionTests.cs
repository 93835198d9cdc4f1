/*
 * Drives full client sessions against a StandInServer set up with a principal and password and a
 * secure port for wss. Tests open sessions, watch state changes through the factory's handler, and
 * drop the server's connections to force recovery. One test replaces the server with a silent
 * TcpListener to time reconnection attempts. ReconnectAfter holds each attempt until a given task
 * completes, so a test decides when recovery starts. RetryAndReconnectionTests needs no server: it
 * checks the initial retry strategy against a refused port, and ReconnectionAdapter against a
 * DispatchProxy connection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Session.Reconnection;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.DiffusionCore.Connection.Connectors;
using EvteNex.StandIn.Server;
using Xunit;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// Sessions opened through Diffusion.Sessions on the stand-in server.
    /// </summary>
    public class SessionTests : IDisposable
    {
        /// <summary>
        /// The dictionary supplies the principal and password that the authentication tests open
        /// with.
        /// </summary>
        private readonly StandInServer server =
            new StandInServer(0, 0, new Dictionary<string, string> { ["admin"] = "secret" });

        public SessionTests()
        {
            server.Start();
        }

        public void Dispose() => server.Dispose();

        private string Url => $"ws://127.0.0.1:{server.Port}";

        [Fact]
        public void EveryFeatureOfAnOpenSessionIsLive()
        {
            var session = Diffusion.Sessions.Open(Url);

            var features = new object[]
            {
                session.Topics, session.TopicUpdate, session.TopicViews, session.Ping, session.TopicControl,
                session.SubscriptionControl, session.AuthenticationControl, session.SystemAuthenticationControl,
                session.Security, session.Messaging, session.Metrics, session.ClientControl, session.SecurityControl,
                session.TimeSeries, session.TopicNotifications, session.RemoteServers, session.SessionTrees,
            };

            Assert.All(features, Assert.NotNull);
            // TopicUpdate is the same object as Topics, so a single feature object serves both.
            Assert.Same(session.Topics, session.TopicUpdate);
            session.Close();
        }

        [Fact]
        public async Task OpenReadPropertiesAndCloseSeesEachState()
        {
            var states = new ConcurrentQueue<SessionState>();
            var factory = Diffusion.Sessions.Principal("admin").Password("secret")
                .SessionStateChangedHandler((sender, e) =>
                {
                    // Only the first callback also records the old state, so the queue starts with
                    // CONNECTING.
                    if (states.IsEmpty) states.Enqueue(e.OldState);
                    states.Enqueue(e.NewState);
                });

            var session = factory.Open(Url);
            // $SessionId and $Principal are read from the server to compare with what the client
            // holds.
            var properties = await session.GetSessionPropertiesAsync();
            session.Close();
            var other = await factory.OpenAsync(Url);

            Assert.Equal("admin", session.Principal);
            Assert.Equal(session.SessionId.ToString(), properties["$SessionId"]);
            Assert.Equal("admin", properties["$Principal"]);
            // The first session goes CONNECTING, CONNECTED_ACTIVE, CLOSED_BY_CLIENT. The second
            // session shares the handler and adds only CONNECTED_ACTIVE, because by then the queue
            // is not empty and its old state is skipped.
            Assert.Equal(new[] { SessionState.CONNECTING, SessionState.CONNECTED_ACTIVE, SessionState.CLOSED_BY_CLIENT, SessionState.CONNECTED_ACTIVE },
                states.ToArray());
            Assert.NotEqual(session.SessionId, other.SessionId);
            other.Close();
        }

        [Fact]
        public async Task ReconnectsAfterTheConnectionIsDroppedKeepingItsId()
        {
            var recovering = new SemaphoreSlim(0);
            var reconnected = new SemaphoreSlim(0);
            var session = Diffusion.Sessions
                .SessionStateChangedHandler((sender, e) =>
                {
                    // Entering recovery releases one semaphore and returning to connected releases
                    // the other, so the two phases can be awaited in order.
                    if (e.NewState.Recovering) recovering.Release();
                    else if (e.OldState.Recovering && e.NewState.Connected) reconnected.Release();
                })
                .Open(Url);
            var id = session.SessionId;

            server.DropConnections();

            // The default strategy waits 5 seconds before it reconnects.
            Assert.True(await recovering.WaitAsync(TimeSpan.FromSeconds(30)));
            Assert.True(await reconnected.WaitAsync(TimeSpan.FromSeconds(60)));
            // Recovery resumes the same session, so the id is unchanged both on the client and in
            // the properties the server reports.
            Assert.Equal(id, session.SessionId);
            var properties = await session.GetSessionPropertiesAsync();
            Assert.Equal(id.ToString(), properties["$SessionId"]);
            session.Close();
        }

        [Fact]
        public async Task ReconnectionAttemptsKeepTheFactorysConnectionTimeout()
        {
            // The connection timeout is 600 ms and recovery may run for 15000 ms. ReconnectAfter
            // with a completed task starts each attempt at once.
            var session = Diffusion.Sessions.ConnectionTimeout(600).ReconnectionTimeout(15000)
                .ReconnectionStrategy(new ReconnectAfter(Task.CompletedTask)).Open(Url);
            // Disposing the server cuts the session's connection and frees the port for the
            // listener below.
            server.Dispose();
            // A server that takes each reconnection attempt's connection and never answers it.
            var silent = new TcpListener(IPAddress.Loopback, server.Port);
            // ReuseAddress lets the listener bind the port the disposed server has just released.
            silent.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            silent.Start();

            // The first accepted connection is an attempt that never gets an answer. It stays open
            // while the next attempt is timed.
            using (await silent.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(30)))
            {
                var waited = Stopwatch.StartNew();
                using (await silent.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(30)))
                {
                    // The next attempt must arrive within 3000 ms. That is well over the 600 ms
                    // connection timeout and well under the 15000 ms reconnection timeout, so it
                    // tells which of the two bounds each attempt.
                    Assert.InRange(waited.ElapsedMilliseconds, 0, 3000);
                }
            }
            silent.Stop();
            session.Close();
        }

        [Fact]
        public async Task AReconnectedSessionReceivesTheValuesSentWhileItsConnectionWasLost()
        {
            var bobIsDone = new TaskCompletionSource();
            var values = new TopicsTests.Recorder<string>();
            // Alice's reconnection waits on bobIsDone, so it cannot start until both updates have
            // been set.
            var alice = Diffusion.Sessions.ReconnectionStrategy(new ReconnectAfter(bobIsDone.Task)).Open(Url);
            await alice.TopicControl.AddTopicAsync("r/string", TopicType.STRING);
            alice.Topics.AddStream("r/string", values);
            await alice.Topics.SubscribeAsync("r/string");

            // Bob's two updates are made while Alice's connection is down.
            server.DropConnections();
            var bob = Diffusion.Sessions.Open(Url);
            await bob.TopicUpdate.SetAsync("r/string", "during-1");
            await bob.TopicUpdate.SetAsync("r/string", "during-2");
            bobIsDone.SetResult();

            // The subscription notice comes first, then both values set during the outage, in
            // order.
            Assert.Equal(new[] { "subscribed r/string STRING", "value r/string during-1", "value r/string during-2" }, values.Take(3));
            bob.Close();
            alice.Close();
        }

        [Fact]
        public void OpensOverWssWithTheCertificateValidationCallback()
        {
            var checkedCertificates = 0;
            var session = Diffusion.Sessions
                .CertificateValidation((certificate, chain, errors) =>
                {
                    Interlocked.Increment(ref checkedCertificates);
                    // Accepting unconditionally lets the wss handshake complete whatever
                    // certificate the server presents.
                    return CertificateValidationResult.ACCEPT;
                })
                .Open($"wss://127.0.0.1:{server.SecurePort}");

            Assert.True(session.State.Connected);
            // The callback ran exactly once while this session opened.
            Assert.Equal(1, checkedCertificates);
            session.Close();
        }

        [Fact]
        public void RefusesAWrongPasswordAndAnUnknownScheme()
        {
            var refused = Assert.ThrowsAny<SessionException>(() =>
                Diffusion.Sessions.Principal("admin").Password("wrong").Open(Url));
            var unknown = Assert.ThrowsAny<SessionException>(() => Diffusion.Sessions.Open($"http://127.0.0.1:{server.Port}"));

            // Both failures surface as SessionException with the cause as InnerException:
            // AuthenticationException for the wrong password, ArgumentException for the http
            // scheme.
            Assert.IsType<EvteNex.ClientInterface.Connection.AuthenticationException>(refused.InnerException);
            Assert.IsType<ArgumentException>(unknown.InnerException);
        }

        /// <summary>Starts a reconnection attempt once a signal is given; a failed attempt faults its task.</summary>
        internal sealed class ReconnectAfter : IReconnectionStrategy
        {
            private readonly Task signal;

            public ReconnectAfter(Task signal) => this.signal = signal;

            /// <summary>
            /// Awaiting the signal first lets a test choose when reconnection starts. If the task
            /// is already completed, Start runs at once.
            /// </summary>
            public async Task PerformReconnection(IReconnectionAttempt reconnectionAttempt)
            {
                await signal;
                reconnectionAttempt.Start();
            }
        }
    }

    /// <summary>
    /// The retry and reconnection strategies, which need no server.
    /// </summary>
    public class RetryAndReconnectionTests
    {
        [Fact]
        public void InitialRetryStrategyRetriesARefusedConnectionThenGivesUp()
        {
            // Bound but not listening: the port refuses connections and no other listener can take it.
            using var reserved = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Port 0 asks the operating system for a free port, which is read back on the next
            // line.
            reserved.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            var port = ((IPEndPoint)reserved.LocalEndPoint).Port;
            var started = Stopwatch.StartNew();

            // RetryStrategy(100, 2) retries twice at 100 ms intervals, so the failure cannot come
            // sooner than 200 ms after the start.
            var failure = Assert.ThrowsAny<SessionEstablishmentException>(() => Diffusion.Sessions
                .InitialRetryStrategy(new RetryStrategy(100, 2))
                .Open($"ws://127.0.0.1:{port}"));

            Assert.Contains("retrying 2 times at an interval of 100 milliseconds", failure.Message);
            Assert.True(started.Elapsed >= TimeSpan.FromMilliseconds(200));
        }

        [Fact]
        public void AbortStrategyEndsRecoveryAndAStartedAttemptReconnects()
        {
            var aborted = Recover(ReconnectionStrategy.CreateAbortStrategy());
            var started = Recover(new SessionTests.ReconnectAfter(Task.CompletedTask));

            // Abort disposes the connection and the session ends as CLOSE_FAILED. A started
            // attempt calls Reconnect, whose callback runs the success action, and the session
            // returns to CONNECTED_ACTIVE.
            Assert.Equal(new[] { SessionState.RECOVERING_RECONNECT, SessionState.CLOSE_FAILED }, aborted.States);
            Assert.Equal(new[] { "Dispose" }, aborted.Connection.Calls);
            Assert.Equal(new[] { SessionState.RECOVERING_RECONNECT, SessionState.CONNECTED_ACTIVE }, started.States);
            Assert.Equal(new[] { "Reconnect", "succeeded" }, started.Connection.Calls);
        }

        /// <summary>
        /// Runs one recovery with the given strategy against a recording connection. Returns the
        /// states the adapter set and the calls made on the connection. The state starts as
        /// CONNECTED_ACTIVE, and the setter records each new state and reports success by returning
        /// true.
        /// </summary>
        private static (List<SessionState> States, Connection Connection) Recover(IReconnectionStrategy strategy)
        {
            var states = new List<SessionState>();
            var state = SessionState.CONNECTED_ACTIVE;
            var proxy = DispatchProxy.Create<IClientConnection, Connection>();
            // Create returns the proxy typed as the interface; the cast through object reaches the
            // Connection object so its Calls can be read.
            var connection = (Connection)(object)proxy;
            var adapter = new ReconnectionAdapter(strategy, 10000, proxy,
                newState => { states.Add(state = newState); return true; }, () => state,
                () => connection.Calls.Add("succeeded"));

            // Join must finish within 60 seconds, so a recovery that never ends fails the test.
            Assert.True(adapter.Reconnect().Join(TimeSpan.FromSeconds(60)));
            return (states, connection);
        }

        /// <summary>
        /// Stands for a connection: records the calls, and a reconnection succeeds at once.
        /// </summary>
        public class Connection : DispatchProxy
        {
            public readonly List<string> Calls = new List<string>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                // Any Action first argument is invoked at once, which is how a reconnection
                // completes straight away; every call returns null.
                Calls.Add(method.Name);
                (args.FirstOrDefault() as Action)?.Invoke();
                return null;
            }
        }
    }
}
