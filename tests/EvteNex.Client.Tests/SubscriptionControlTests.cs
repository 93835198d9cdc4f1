/*
 * Each test runs against its own freshly started local server with a controller session opened in
 * the constructor, and every session made by Open is kept so Dispose can close them before the
 * server goes. Watched has the controller add a string topic and attaches a Recorder to the target
 * session, so events reach that session only after the controller subscribes it. Recorder turns
 * each stream callback into one line of text, and the tests compare ordered batches of those
 * lines. The filter tests depend on the Department session property that Open sets.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.DiffusionCore.Exceptions;
using EvteNex.StandIn.Server;
using Xunit;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// Subscription control through the stand-in server: a controller session subscribes and
    /// unsubscribes other sessions, by id and by session filter, and reads back their selections.
    /// </summary>
    public class SubscriptionControlTests : IDisposable
    {
        /// <summary>
        /// How long Recorder.Take waits for each single event before giving up on it.
        /// </summary>
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(30);

        private readonly StandInServer server = new StandInServer();
        /// <summary>
        /// Holds every session Open creates, the controller included, so Dispose closes all of
        /// them, even one a test has already closed itself.
        /// </summary>
        private readonly List<ISession> sessions = new List<ISession>();
        private readonly ISession controller;

        public SubscriptionControlTests()
        {
            server.Start();
            // Opened through Open, so it gets the Department "none" and is closed in Dispose like
            // the others.
            controller = Open();
        }

        public void Dispose()
        {
            foreach (var session in sessions)
            {
                // Sessions are closed before the server is disposed.
                session.Close();
            }
            server.Dispose();
        }

        private ISession Open(string department = "none")
        {
            // The default "none" keeps ordinary sessions, the controller among them, out of the
            // 'sales' filter, so it selects only sessions opened with "sales".
            var session = Diffusion.Sessions.Property("Department", department).Open($"ws://127.0.0.1:{server.Port}");
            sessions.Add(session);
            return session;
        }

        /// <summary>Adds a string topic with a value and a recording stream for it on a session.</summary>
        private async Task<Recorder> Watched(ISession session, string path)
        {
            // The controller owns the topic; "1" is the value the first "value" event carries once
            // a session is subscribed.
            await controller.TopicUpdate.AddAndSetAsync(path, Diffusion.NewSpecification(TopicType.STRING), "1");
            var stream = new Recorder();
            // Adding a stream does not subscribe, so nothing is recorded until the controller
            // subscribes this session.
            session.Topics.AddStream(path, stream);
            return stream;
        }

        [Fact]
        public async Task ASessionSubscribedByIdReceivesValuesUntilUnsubscribed()
        {
            var subscriber = Open();
            var stream = await Watched(subscriber, "sc/id");

            // A subscription yields the "subscribed" line followed by the topic's current value.
            await controller.SubscriptionControl.SubscribeAsync(subscriber.SessionId, "sc/id");
            Assert.Equal(new[] { "subscribed sc/id", "value sc/id 1" }, stream.Take(2));
            await controller.TopicUpdate.SetAsync("sc/id", "2");
            // The CONTROL reason in the expected line marks an unsubscription made by another
            // session.
            await controller.SubscriptionControl.UnsubscribeAsync(subscriber.SessionId, "sc/id");

            Assert.Equal(new[] { "value sc/id 2", "unsubscribed sc/id CONTROL" }, stream.Take(2));
        }

        [Fact]
        public async Task SessionsAFilterSelectsAreSubscribedAndUnsubscribedInTheirScopes()
        {
            var sales = Open("sales");
            var other = Open("marketing");
            var salesStream = await Watched(sales, "sc/filter");
            var otherStream = await Watched(other, "sc/filter");

            // Subscribes the sales session in the default scope; the next call adds the "extra"
            // scope, which adds no second "subscribed" event, as the two lines taken next show.
            var subscribed = await controller.SubscriptionControl.SubscribeByFilterAsync("Department is 'sales'", "sc/filter");
            await controller.SubscriptionControl.SubscribeByFilterAsync("Department is 'sales'", "sc/filter", "extra");
            Assert.Equal(new[] { "subscribed sc/filter", "value sc/filter 1" }, salesStream.Take(2));
            // The default scope alone no longer selects it; "extra" still does.
            await controller.SubscriptionControl.UnsubscribeByFilterAsync("Department is 'sales'", "sc/filter");
            // The session is still subscribed through "extra", so value 2 arrives before the final
            // unsubscription.
            await controller.TopicUpdate.SetAsync("sc/filter", "2");
            // Removes the topic from every scope at once, which ends the subscription and yields
            // the CONTROL unsubscription.
            var unsubscribed = await controller.SubscriptionControl.UnsubscribeAllScopesByFilterAsync("Department is 'sales'", "sc/filter");

            // NumberSelected counts the sessions the filter matched: only the sales session, not
            // the marketing one or the controller.
            Assert.Equal(1, subscribed.NumberSelected);
            Assert.Equal(1, unsubscribed.NumberSelected);
            Assert.Equal(new[] { "value sc/filter 2", "unsubscribed sc/filter CONTROL" }, salesStream.Take(2));
            // Checked without waiting: the marketing session was never selected by the filter.
            Assert.True(otherStream.IsEmpty);
        }

        [Fact]
        public async Task TopicSelectionsListEachScopesSelectorsInOrder()
        {
            var subscriber = Open();
            // The subscriber's own subscription is recorded in the default scope, which appears as
            // the key "".
            await subscriber.Topics.SubscribeAsync("?sc/");
            // A plain path is shown with a ">" prefix in the selections, as ">sc/a".
            await controller.SubscriptionControl.SubscribeAsync(subscriber.SessionId, "sc/a", "extra");
            // Adds a DESELECT of ">sc/b" to each existing scope, so both "" and "extra" list it
            // last.
            await controller.SubscriptionControl.UnsubscribeAllScopesAsync(subscriber.SessionId, "sc/b");

            var selections = await controller.SubscriptionControl.GetTopicSelectionsAsync(subscriber.SessionId);

            // Keys are sorted so the check does not depend on the order they come back in; ordinal
            // order puts "" before "extra".
            Assert.Equal(new[] { "", "extra" }, selections.Keys.OrderBy(scope => scope, StringComparer.Ordinal));
            // Within a scope the selections are listed in the order they were made.
            Assert.Equal(new[] { "?sc/ SELECT", ">sc/b DESELECT" },
                selections[""].Select(selection => $"{selection.Selector.Expression} {selection.Type}"));
            Assert.Equal(new[] { ">sc/a SELECT", ">sc/b DESELECT" },
                selections["extra"].Select(selection => $"{selection.Selector.Expression} {selection.Type}"));
        }

        [Fact]
        public async Task SubscribingASessionThatIsGoneOrByAnInvalidFilterFails()
        {
            var gone = Open();
            // Closed at once, so its id no longer names an open session.
            gone.Close();

            await Assert.ThrowsAsync<NoSuchSessionException>(() => controller.SubscriptionControl.SubscribeAsync(gone.SessionId, "sc/gone"));
            // A filter that stops after "is" is rejected when the request is made.
            await Assert.ThrowsAsync<InvalidFilterException>(() =>
                controller.SubscriptionControl.SubscribeByFilterAsync("Department is", "sc/invalid"));
        }

        /// <summary>
        /// Records stream callbacks as text lines in a blocking queue that the test thread takes
        /// from while callbacks add to it.
        /// </summary>
        private sealed class Recorder : IValueStream<string>
        {
            private readonly BlockingCollection<string> events = new BlockingCollection<string>();

            /// <summary>
            /// Reads the count at the moment of the call and does not wait for late events.
            /// </summary>
            public bool IsEmpty => events.Count == 0;

            public void OnSubscription(string topicPath, ITopicSpecification specification) =>
                events.Add($"subscribed {topicPath}");

            public void OnUnsubscription(string topicPath, ITopicSpecification specification, TopicUnsubscribeReason reason) =>
                events.Add($"unsubscribed {topicPath} {reason}");

            public void OnValue(string topicPath, ITopicSpecification specification, string oldValue, string newValue) =>
                events.Add($"value {topicPath} {newValue}");

            public void OnClose()
            {
            }

            public void OnError(ErrorReason errorReason) => events.Add($"error {errorReason}");

            /// <summary>
            /// Each of the count takes waits up to Patience; a take that times out yields "nothing"
            /// instead of throwing, so a missing event shows up as a mismatch in Assert.Equal.
            /// Example: if only the subscription arrives, Take(2) returns "subscribed sc/id" and
            /// "nothing" after 30 seconds.
            /// </summary>
            public string[] Take(int count) =>
                Enumerable.Range(0, count).Select(_ => events.TryTake(out var next, Patience) ? next : "nothing").ToArray();
        }
    }
}
