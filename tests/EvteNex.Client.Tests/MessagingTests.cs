using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Exceptions;
using EvteNex.StandIn.Server;
using Xunit;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// Request-response messaging and pings between sessions on the stand-in server.
    /// </summary>
    public class MessagingTests : IDisposable
    {
        /// <summary>
        /// Upper bound for each wait on a filter response in FilterCallback.Responses; a wait that
        /// runs out fails the test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);
        private readonly StandInServer server = new StandInServer();
        /// <summary>
        /// Every session Open returns is kept here so Dispose can close it, even when an assertion
        /// ends the test early.
        /// </summary>
        private readonly List<ISession> opened = new List<ISession>();

        public MessagingTests()
        {
            server.Start();
        }

        public void Dispose()
        {
            opened.ForEach(session => session.Close());
            server.Dispose();
        }

        /// <summary>
        /// Takes properties as name, value pairs, so Open("Department", "sales") sets
        /// Department=sales; an odd count makes properties[i + 1] run past the end and throw. Each
        /// Property result replaces factory, so every pair reaches the session opened on the
        /// loopback address at the server's port.
        /// </summary>
        private ISession Open(params string[] properties)
        {
            var factory = Diffusion.Sessions;
            for (int i = 0; i < properties.Length; i += 2)
            {
                factory = factory.Property(properties[i], properties[i + 1]);
            }
            var opening = factory.Open($"ws://127.0.0.1:{server.Port}");
            opened.Add(opening);
            return opening;
        }

        [Fact]
        public async Task AHandlerOnAPathAnswersARequestFromAnotherSession()
        {
            var handling = Open();
            var sender = Open("Department", "sales");
            var handler = new Handler();
            // The third argument names the session property the handler reads, so the reply "hello
            // from sales" takes sales from the sender opened with Department=sales.
            await handling.Messaging.AddRequestHandlerAsync("service/echo", handler, "Department");

            var response = await sender.Messaging.SendRequestAsync<string, string>("service/echo", "hello");

            Assert.Equal("hello from sales", response);
            Assert.Equal(sender.SessionId, handler.Context.SessionId);
            Assert.Equal("service/echo", handler.Context.Path);
        }

        [Fact]
        public async Task ARequestToASessionReachesItsRequestStreamUntilItIsRemoved()
        {
            var receiver = Open();
            var sender = Open();
            var stream = new NamedStream("receiver");
            receiver.Messaging.SetRequestStream("service/stream", stream);

            // Sending to the receiver's session id addresses that session's request stream on the
            // path, so NamedStream answers "receiver got hi".
            var response = await sender.Messaging.SendRequestAsync<string, string>(receiver.SessionId, "service/stream", "hi");
            var removed = receiver.Messaging.RemoveRequestStream("service/stream");

            Assert.Equal("receiver got hi", response);
            Assert.Same(stream, removed);
            // Once the stream is removed, the same request to the same session finds nothing to
            // answer it.
            await Assert.ThrowsAsync<UnhandledMessageException>(() =>
                sender.Messaging.SendRequestAsync<string, string>(receiver.SessionId, "service/stream", "hi"));
        }

        [Fact]
        public async Task ARequestToAPathWithNoHandlerLeftIsUnhandled()
        {
            var handling = Open();
            var sender = Open();
            var registration = await handling.Messaging.AddRequestHandlerAsync("service/closed", new Handler());

            await registration.CloseAsync();

            // A second CloseAsync on an already closed registration completes with null instead of
            // throwing.
            Assert.Null(await registration.CloseAsync());
            await Assert.ThrowsAsync<UnhandledMessageException>(() =>
                sender.Messaging.SendRequestAsync<string, string>("service/closed", "hello"));
            await Assert.ThrowsAsync<UnhandledMessageException>(() =>
                sender.Messaging.SendRequestAsync<string, string>("service/never", "hello"));
        }

        [Fact]
        public async Task ARequestOfAnotherDataTypeIsIncompatible()
        {
            var handling = Open();
            var sender = Open();
            var handler = new Handler();
            await handling.Messaging.AddRequestHandlerAsync("service/echo", handler);

            // The handler takes string requests, so a long? request is refused; Context staying
            // null shows OnRequest never ran.
            await Assert.ThrowsAsync<IncompatibleDatatypeException>(() =>
                sender.Messaging.SendRequestAsync<long?, string>("service/echo", 42L));
            Assert.Null(handler.Context);
        }

        [Fact]
        public async Task ARequestToAFilterReachesEveryMatchingSessionWithItsResponse()
        {
            var sender = Open();
            var first = Open("Department", "sales");
            var second = Open("Department", "sales");
            var other = Open("Department", "marketing");
            foreach (var (session, name) in new[] { (first, "first"), (second, "second"), (other, "other") })
            {
                session.Messaging.SetRequestStream("service/all", new NamedStream(name));
            }
            var callback = new FilterCallback();

            // Only the two sessions with Department 'sales' match, and the returned count of 2 is
            // how many responses Responses then waits for.
            var count = await sender.Messaging.SendRequestToFilterAsync(
                "Department is 'sales'", "service/all", "ping", callback);

            Assert.Equal(2, count);
            Assert.Equal(
                new Dictionary<ISessionId, string> { [first.SessionId] = "first got ping", [second.SessionId] = "second got ping" },
                await callback.Responses(count));
            // A filter cut off after its operator cannot be parsed, so the send fails with
            // InvalidFilterException.
            await Assert.ThrowsAsync<InvalidFilterException>(() =>
                sender.Messaging.SendRequestToFilterAsync("Department is", "service/all", "x", new FilterCallback()));
        }

        [Fact]
        public async Task APingReturnsWhenItWasSentAndItsRoundTrip()
        {
            var session = Open();
            var before = DateTime.Now;
            var watch = Stopwatch.StartNew();

            var details = await session.Ping.PingServerAsync();

            // The round trip is measured on the monotonic clock, so it is compared with one.
            Assert.InRange(details.RoundTripTimeSpan, TimeSpan.Zero, watch.Elapsed);
            Assert.InRange(details.Timestamp, before, DateTime.Now);
        }

        /// <summary>Answers "request from Department" and keeps the context of the last request.</summary>
        private sealed class Handler : IRequestHandler<string, string>
        {
            public IRequestContext Context { get; private set; }

            public void OnRequest(string request, IRequestContext context, IResponder<string> responder)
            {
                Context = context;
                // If the context carries no Department, department is null and interpolation
                // writes nothing for it, giving "hello from ".
                context.SessionProperties.TryGetValue("Department", out var department);
                responder.Respond($"{request} from {department}");
            }

            public void OnClose()
            {
            }

            public void OnError(ErrorReason errorReason)
            {
            }
        }

        /// <summary>Answers "name got request".</summary>
        private sealed class NamedStream : IRequestStream<string, string>
        {
            private readonly string name;

            public NamedStream(string name)
            {
                this.name = name;
            }

            public void OnRequest(string path, string request, IResponder<string> responder) =>
                responder.Respond($"{name} got {request}");

            public void OnClose()
            {
            }

            public void OnError(ErrorReason errorReason)
            {
            }
        }

        /// <summary>Collects the responses of a filter send, by session.</summary>
        private sealed class FilterCallback : IFilteredRequestCallback<string>
        {
            /// <summary>
            /// Written by the callback methods and read by Responses, which may run on different
            /// threads, hence the concurrent dictionary.
            /// </summary>
            private readonly ConcurrentDictionary<ISessionId, string> responses = new ConcurrentDictionary<ISessionId, string>();
            /// <summary>
            /// Starts at zero and gains one release per response or response error, so each
            /// successful wait in Responses accounts for one arrival.
            /// </summary>
            private readonly SemaphoreSlim arrived = new SemaphoreSlim(0);

            /// <summary>
            /// Waits count times, each up to Wait, failing on the first timeout, then returns a
            /// copy. A second answer from one session overwrites its entry yet still counts, so the
            /// copy can hold fewer than count entries.
            /// </summary>
            public async Task<IDictionary<ISessionId, string>> Responses(int count)
            {
                for (int i = 0; i < count; i++)
                {
                    Assert.True(await arrived.WaitAsync(Wait));
                }
                return new Dictionary<ISessionId, string>(responses);
            }

            public void OnResponse(ISessionId sessionId, string response)
            {
                responses[sessionId] = response;
                arrived.Release();
            }

            public void OnResponseError(ISessionId sessionId, Exception exception)
            {
                // A failed response is stored as its exception message, so it shows as a mismatch
                // in the dictionary comparison rather than a missing entry.
                responses[sessionId] = exception.Message;
                arrived.Release();
            }

            public void OnClose()
            {
            }

            public void OnError(ErrorReason errorReason)
            {
            }
        }
    }
}
