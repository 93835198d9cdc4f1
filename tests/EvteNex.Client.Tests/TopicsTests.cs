/*
 * Drives topic features end to end against a StandInServer. Each test gets a freshly started
 * server and two sessions opened over WebSocket to its loopback port: one creates, updates and
 * removes topics, and the other subscribes, fetches and listens. Callbacks become short strings
 * queued in a BlockingCollection, and tests take them in turn, each wait bounded by Patience, so
 * an assertion checks both the events and their order. Streams and handlers are registered before
 * the step that triggers them so that the first event is not missed. Dispose closes both sessions
 * before disposing the server.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Data.JSON;
using EvteNex.StandIn.Server;
using Xunit;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// Topic control, topic update, subscriptions and value streams, fetch, topic views and topic
    /// notifications through two sessions on the stand-in server: one acts, the other receives.
    /// </summary>
    public class TopicsTests : IDisposable
    {
        /// <summary>
        /// This is the longest wait for any one event; a timeout fails the test with a message
        /// instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(30);

        private readonly StandInServer server = new StandInServer();
        private readonly ISession publisher;
        private readonly ISession subscriber;

        public TopicsTests()
        {
            // The server is started first so that it is listening on Port when the two sessions
            // connect.
            server.Start();
            publisher = Diffusion.Sessions.Open($"ws://127.0.0.1:{server.Port}");
            subscriber = Diffusion.Sessions.Open($"ws://127.0.0.1:{server.Port}");
        }

        public void Dispose()
        {
            publisher.Close();
            subscriber.Close();
            server.Dispose();
        }

        /// <summary>
        /// Builds IJSON values from JSON text, both for setting topics and for constraint operands.
        /// </summary>
        private static IJSON Json(string text) => Diffusion.DataTypes.JSON.FromJSONString(text);

        [Fact]
        public async Task ASubscriberReceivesEachValueAnotherSessionSets()
        {
            var stream = new Recorder<IJSON>();
            await publisher.TopicControl.AddTopicAsync("a/json", TopicType.JSON);
            // The stream is added before subscribing, so the subscription itself is recorded
            // first, followed by each value in the order it was set.
            subscriber.Topics.AddStream("a/json", stream);

            await subscriber.Topics.SubscribeAsync("a/json");
            await publisher.TopicUpdate.SetAsync("a/json", Json("{\"n\":1}"));
            await publisher.TopicUpdate.SetAsync("a/json", Json("{\"n\":2}"));

            Assert.Equal("subscribed a/json JSON", stream.Next());
            Assert.Equal("value a/json {\"n\":1}", stream.Next());
            Assert.Equal("value a/json {\"n\":2}", stream.Next());
        }

        [Fact]
        public async Task SubscriptionsBySelectorFeedTypedAndFallbackStreams()
        {
            await publisher.TopicUpdate.AddAndSetAsync("s/one", Diffusion.NewSpecification(TopicType.STRING), "1");
            await publisher.TopicUpdate.AddAndSetAsync("s/two", Diffusion.NewSpecification(TopicType.STRING), "2");
            await publisher.TopicUpdate.AddAndSetAsync("t/three", Diffusion.NewSpecification(TopicType.INT64), (long?)3);
            var strings = new Recorder<string>();
            var fallback = new Recorder<long?>();
            // "?s/" selects s/one and s/two for the typed string stream. t/three has no stream of
            // its own, so it reaches only the fallback stream. Unsubscribing s/two gives
            // REQUESTED, and removing the stream calls its OnClose, recorded as "closed", so the
            // six events follow the order in which the steps ran.
            subscriber.Topics.AddStream("?s/", strings);
            subscriber.Topics.AddFallbackStream(fallback);

            await subscriber.Topics.SubscribeAsync("?s/");
            await subscriber.Topics.SubscribeAsync("t/three");
            await subscriber.Topics.UnsubscribeAsync("s/two");
            subscriber.Topics.RemoveStream(strings);

            Assert.Equal(new[]
            {
                "subscribed s/one STRING", "value s/one 1", "subscribed s/two STRING", "value s/two 2",
                "unsubscribed s/two REQUESTED", "closed",
            }, strings.Take(6));
            Assert.Equal(new[] { "subscribed t/three INT64", "value t/three 3" }, fallback.Take(2));

            // A type that the client does not know passes its bytes through unconverted.
            var raw = new Recorder<IBytes>();
            await publisher.TopicControl.AddTopicAsync("u/raw", TopicType.UNKNOWN);
            subscriber.Topics.AddStream("u/raw", raw);
            await subscriber.Topics.SubscribeAsync("u/raw");
            // Only the subscription event is asserted, because this topic was added with no value.
            Assert.Equal("subscribed u/raw UNKNOWN", raw.Next());
        }

        [Fact]
        public async Task AddTopicCreatesATopicThenFindsItAndRefusesItWithAnotherType()
        {
            // Adding an existing path with the same type, even from the other session, reports
            // Exists rather than failing. Only a different type throws ExistingTopicException.
            var first = await publisher.TopicControl.AddTopicAsync("c/string", TopicType.STRING);
            var second = await subscriber.TopicControl.AddTopicAsync("c/string", Diffusion.NewSpecification(TopicType.STRING));

            Assert.Equal(AddTopicResult.Created, first);
            Assert.Equal(AddTopicResult.Exists, second);
            await Assert.ThrowsAsync<ExistingTopicException>(() => subscriber.TopicControl.AddTopicAsync("c/string", TopicType.INT64));
        }

        [Fact]
        public async Task RemovingTopicsBySelectorUnsubscribesTheirSubscribers()
        {
            await publisher.TopicControl.AddTopicAsync("r/one", TopicType.STRING);
            await publisher.TopicControl.AddTopicAsync("r/two/deep", TopicType.STRING);
            await publisher.TopicControl.AddTopicAsync("kept", TopicType.STRING);
            var stream = new Recorder<string>();
            subscriber.Topics.AddStream("r/one", stream);
            await subscriber.Topics.SubscribeAsync("r/one");

            var removal = await publisher.TopicControl.RemoveTopicsAsync("?r//");

            Assert.Equal(2, removal.RemovedCount);
            Assert.Equal(new[] { "subscribed r/one STRING", "unsubscribed r/one REMOVAL" }, stream.Take(2));
            Assert.Equal(new[] { "kept" }, (await publisher.Topics.FetchRequest.FetchAsync("?.*//")).Results.Select(topic => topic.Path));
        }

        [Fact]
        public async Task AMissingTopicHandlerHearsOfAnotherSessionsSubscription()
        {
            var notifications = new BlockingCollection<IMissingTopicNotification>();
            // The publisher registers the handler on "missing". The other session's subscription
            // to a path below it, where no topic exists, reaches the handler and carries the
            // subscribing session's id.
            await publisher.TopicControl.AddMissingTopicHandlerAsync("missing", new MissingTopicStream(notifications));

            await subscriber.Topics.SubscribeAsync("missing/topic");

            Assert.True(notifications.TryTake(out var notification, Patience));
            Assert.Equal("missing/topic", notification.TopicPath);
            Assert.Equal(subscriber.SessionId, notification.SessionId);
        }

        [Fact]
        public async Task AddAndSetCreatesTheTopicThenSetsIt()
        {
            // The subscription is made before the topic exists, so it is recorded once AddAndSet
            // creates the topic, followed by 7 and 8. The second call finds the topic and reports
            // EXISTS, but it still sets the value.
            var stream = new Recorder<long?>();
            subscriber.Topics.AddStream("n/int", stream);
            await subscriber.Topics.SubscribeAsync("n/int");

            var created = await publisher.TopicUpdate.AddAndSetAsync("n/int", Diffusion.NewSpecification(TopicType.INT64), (long?)7);
            var existed = await publisher.TopicUpdate.AddAndSetAsync("n/int", Diffusion.NewSpecification(TopicType.INT64), (long?)8);

            Assert.Equal(TopicCreationResult.CREATED, created);
            Assert.Equal(TopicCreationResult.EXISTS, existed);
            Assert.Equal(new[] { "subscribed n/int INT64", "value n/int 7", "value n/int 8" }, stream.Take(3));
        }

        [Fact]
        public async Task SettingAMissingTopicFails()
        {
            // Set does not create a topic; with none at the path it fails with
            // NoSuchTopicException.
            await Assert.ThrowsAsync<NoSuchTopicException>(() => publisher.TopicUpdate.SetAsync("no/such/topic", "value"));
        }

        [Fact]
        public async Task ConstraintsAreCheckedAgainstTheTopic()
        {
            var constraints = Diffusion.UpdateConstraints;
            await publisher.TopicUpdate.AddAndSetAsync("k/json", Diffusion.NewSpecification(TopicType.JSON), Json("{\"x\":1,\"y\":\"a\"}"));
            // NoTopic holds here because nothing is at k/int yet, so the topic is created with 5.
            await publisher.TopicUpdate.AddAndSetAsync("k/int", Diffusion.NewSpecification(TopicType.INT64), (long?)5,
                constraints.NoTopic);

            // Trace on k/json: the whole-value constraint matches the current {"x":1,"y":"a"}, so
            // {"x":2} is set. Then /x is 2 and /y is absent, so the partial JSON constraint passes
            // and {"x":3} is set.
            await publisher.TopicUpdate.SetAsync("k/json", Json("{\"x\":2}"), constraints.Value(Json("{\"x\":1,\"y\":\"a\"}")));
            await publisher.TopicUpdate.SetAsync("k/json", Json("{\"x\":3}"), constraints.JSONValue.With("/x", 2).Without("/y"));
            // Trace on k/int: 5 > 4 and 5 < 6, so the conjunction holds and 6 is set. Next,
            // NoValue fails because a value exists, but the value matches 6, so the disjunction
            // lets 7 through.
            await publisher.TopicUpdate.SetAsync("k/int", (long?)6,
                constraints.Value(UpdateConstraintOperator.GT, 4L).And(constraints.Value(UpdateConstraintOperator.LT, 6L)));
            await publisher.TopicUpdate.SetAsync("k/int", (long?)7, constraints.NoValue.Or(constraints.Value(6L)));

            var json = await subscriber.Topics.FetchRequest.WithValues<IJSON>().FetchAsync("k/json");
            var number = await subscriber.Topics.FetchRequest.WithValues<long?>().FetchAsync("k/int");
            Assert.Equal("{\"x\":3}", json.Results.Single().Value.ToJSONString());
            Assert.Equal(7, number.Results.Single().Value);
        }

        [Fact]
        public async Task AFailedConstraintLeavesTheTopicAsItWas()
        {
            await publisher.TopicUpdate.AddAndSetAsync("f/json", Diffusion.NewSpecification(TopicType.JSON), Json("{\"x\":1}"));

            // /x is still 1, so With("/x", 2) fails, and NoValue fails because the topic has a
            // value. Each throws UnsatisfiedConstraintException, and the fetch afterwards shows
            // {"x":1} unchanged.
            await Assert.ThrowsAsync<UnsatisfiedConstraintException>(() =>
                publisher.TopicUpdate.SetAsync("f/json", Json("{\"x\":2}"), Diffusion.UpdateConstraints.JSONValue.With("/x", 2)));
            await Assert.ThrowsAsync<UnsatisfiedConstraintException>(() =>
                publisher.TopicUpdate.SetAsync("f/json", Json("{\"x\":2}"), Diffusion.UpdateConstraints.NoValue));

            var fetched = await subscriber.Topics.FetchRequest.WithValues<IJSON>().FetchAsync("f/json");
            Assert.Equal("{\"x\":1}", fetched.Results.Single().Value.ToJSONString());
        }

        // Needs the session locks of the stand-in (RegisterLockServices), which the constraint check asks.
        [Fact]
        public async Task ALockedConstraintNeedsTheLock()
        {
            await publisher.TopicControl.AddTopicAsync("l/string", TopicType.STRING);
            var held = await publisher.LockAsync("l-lock");

            // While this session holds the lock, the Locked constraint holds. After UnlockAsync
            // the same handle no longer satisfies it, so the second set is refused.
            await publisher.TopicUpdate.SetAsync("l/string", "locked", Diffusion.UpdateConstraints.Locked(held));
            await held.UnlockAsync();

            await Assert.ThrowsAsync<UnsatisfiedConstraintException>(() =>
                publisher.TopicUpdate.SetAsync("l/string", "unlocked", Diffusion.UpdateConstraints.Locked(held)));
        }

        [Fact]
        public async Task AnUpdateStreamSetsAndValidatesUntilANewerStreamEndsIt()
        {
            var stream = new Recorder<IJSON>();
            subscriber.Topics.AddStream("u/json", stream);
            await subscriber.Topics.SubscribeAsync("u/json");
            var builder = publisher.TopicUpdate.NewUpdateStreamBuilder();
            // The builder's specification lets the first set create the topic and report CREATED;
            // later sets and Validate find it and report EXISTS. Building again from the reset
            // builder makes a newer stream on the same path, and its set ends the first stream,
            // whose next set throws InvalidUpdateStreamException.
            var first = builder.Specification(Diffusion.NewSpecification(TopicType.JSON)).Build<IJSON>("u/json");

            Assert.Equal(TopicCreationResult.CREATED, await first.SetAsync(Json("{\"v\":[1]}")));
            Assert.Equal(TopicCreationResult.EXISTS, await first.SetAsync(Json("{\"v\":[1,2]}")));
            Assert.Equal(TopicCreationResult.EXISTS, await first.ValidateAsync());
            await builder.Reset().Build<IJSON>("u/json").SetAsync(Json("{\"v\":[3]}"));

            await Assert.ThrowsAsync<InvalidUpdateStreamException>(() => first.SetAsync(Json("{\"v\":[4]}")));
            // The four events taken end with [3]; the refused [4] is never expected.
            Assert.Equal(new[]
            {
                "subscribed u/json JSON", "value u/json {\"v\":[1]}", "value u/json {\"v\":[1,2]}", "value u/json {\"v\":[3]}",
            }, stream.Take(4));
        }

        [Fact]
        public async Task AnUpdateStreamTakesANullStringWhileItsFirstRequestIsAnswered()
        {
            await publisher.TopicControl.AddTopicAsync("u/nullable", TopicType.STRING);
            var builder = publisher.TopicUpdate.NewUpdateStreamBuilder();
            // Both streams come from one builder with no specification, on a topic that already
            // exists, so every call reports EXISTS. The calls are started without awaiting one
            // another, so the null set can go out while a stream's first request is still
            // unanswered. The second stream opens with a validate instead of a set.
            var setting = builder.Build<string>("u/nullable");
            var validating = builder.Build<string>("u/nullable");

            Assert.Equal(new[] { TopicCreationResult.EXISTS, TopicCreationResult.EXISTS },
                await Task.WhenAll(setting.SetAsync("a"), setting.SetAsync(null)));
            Assert.Equal(new[] { TopicCreationResult.EXISTS, TopicCreationResult.EXISTS, TopicCreationResult.EXISTS },
                await Task.WhenAll(validating.ValidateAsync(), validating.SetAsync("b"), validating.SetAsync(null)));
        }

        [Fact]
        public async Task ARecoverableUpdateStreamSetsTheTopic()
        {
            await publisher.TopicControl.AddTopicAsync("u/string", TopicType.STRING);
            // The stream is built with a RetryStrategy. Value holds the last value set, and a
            // fetch from the other session shows the topic took it. The test expects IsRecoverable
            // to be false after these sets.
            var stream = publisher.TopicUpdate.NewUpdateStreamBuilder().Build<string>("u/string", new RetryStrategy(10, 3));

            await stream.SetAsync("first");
            await stream.SetAsync("second");

            Assert.Equal("second", stream.Value);
            Assert.False(stream.IsRecoverable);
            var fetched = await subscriber.Topics.FetchRequest.WithValues<string>().FetchAsync("u/string");
            Assert.Equal("second", fetched.Results.Single().Value);
        }

        [Fact]
        public async Task AJSONPatchChangesTheValueOrNamesTheOperationThatFailed()
        {
            var stream = new Recorder<IJSON>();
            await publisher.TopicUpdate.AddAndSetAsync("p/json", Diffusion.NewSpecification(TopicType.JSON), Json("{\"a\":1}"));
            subscriber.Topics.AddStream("p/json", stream);
            await subscriber.Topics.SubscribeAsync("p/json");

            // The first patch adds /b, giving {"a":1,"b":2}, and its FailedOperation is null. In
            // the second patch, the remove at index 0 goes through but the test of /b against 3
            // fails, so FailedOperation is 1, with operations counted from zero.
            var applied = await publisher.TopicUpdate.ApplyJSONPatchAsync("p/json", "[{\"op\":\"add\",\"path\":\"/b\",\"value\":2}]");
            var failed = await publisher.TopicUpdate.ApplyJSONPatchAsync("p/json",
                "[{\"op\":\"remove\",\"path\":\"/a\"},{\"op\":\"test\",\"path\":\"/b\",\"value\":3}]");

            Assert.Null(applied.FailedOperation);
            Assert.Equal(1, failed.FailedOperation);
            Assert.Equal(new[] { "subscribed p/json JSON", "value p/json {\"a\":1}", "value p/json {\"a\":1,\"b\":2}" }, stream.Take(3));
        }

        [Fact]
        public async Task FetchSelectsByTypeRangeAndLimit()
        {
            await publisher.TopicUpdate.AddAndSetAsync("q/1", Diffusion.NewSpecification(TopicType.STRING), "one");
            await publisher.TopicUpdate.AddAndSetAsync("q/2", Diffusion.NewSpecification(TopicType.INT64), (long?)2);
            await publisher.TopicUpdate.AddAndSetAsync("q/3", Diffusion.NewSpecification(TopicType.STRING), "three");
            await publisher.TopicUpdate.AddAndSetAsync("q/4", Diffusion.NewSpecification(TopicType.STRING), "four");
            var strings = subscriber.Topics.FetchRequest.TopicTypes(new[] { TopicType.STRING }).WithValues<string>();

            // Of q/1 to q/4, only q/1, q/3 and q/4 are strings. From q/2 onwards in path order,
            // the first string is q/3, and HasMore is true because q/4 also qualifies. Before q/4
            // the strings are q/1 and q/3, and Last(1) keeps q/3. With no type filter and no
            // values, all four come back in path order with nothing more.
            var firstFrom2 = await strings.From("q/2").First(1).FetchAsync("?q/");
            var lastBefore4 = await strings.Before("q/4").Last(1).FetchAsync("?q/");
            var all = await subscriber.Topics.FetchRequest.WithoutValues().FetchAsync("?q/");

            Assert.Equal(new[] { "q/3:three" }, firstFrom2.Results.Select(topic => topic.Path + ":" + topic.Value));
            Assert.True(firstFrom2.HasMore);
            Assert.Equal(new[] { "q/3:three" }, lastBefore4.Results.Select(topic => topic.Path + ":" + topic.Value));
            Assert.Equal(new[] { "q/1 STRING", "q/2 INT64", "q/3 STRING", "q/4 STRING" },
                all.Results.Select(topic => topic.Path + " " + topic.Type));
            Assert.False(all.HasMore);
        }

        [Fact]
        public async Task AFetchOfASelectorThatMatchesNothingIsEmpty()
        {
            await publisher.TopicControl.AddTopicAsync("e/string", TopicType.STRING);

            // A selector that matches no topic gives an empty result rather than a failure, and
            // HasMore is false.
            var fetched = await subscriber.Topics.FetchRequest.WithValues<string>().FetchAsync("?nothing/here//");

            Assert.True(fetched.IsEmpty);
            Assert.False(fetched.HasMore);
        }

        [Fact]
        public async Task TopicViewsAreKeptByName()
        {
            // Views are kept by name on the server, not per session. The subscriber lists both as
            // view1 and view2, and after it removes view2 the publisher gets null for that name.
            await publisher.TopicViews.CreateTopicViewAsync("view1", "map ?a// to b/<path(1)>");
            await publisher.TopicViews.CreateTopicViewAsync("view2", "map ?c// to d/<path(1)>");

            var listed = await subscriber.TopicViews.ListTopicViewsAsync();
            var got = await subscriber.TopicViews.GetTopicViewAsync("view2");
            await subscriber.TopicViews.RemoveTopicViewAsync("view2");

            Assert.Equal(new[] { "view1", "view2" }, listed.Select(view => view.Name));
            Assert.Equal("map ?c// to d/<path(1)>", got.Specification);
            Assert.Null(await publisher.TopicViews.GetTopicViewAsync("view2"));
        }

        [Fact]
        public async Task ATopicViewSpecificationThatIsNotAMapIsRefused()
        {
            // A specification that is not a map is refused with an exception carrying reports. A
            // map with a throttle clause is accepted, and it is the only one listed.
            var refused = await Assert.ThrowsAsync<InvalidTopicViewException>(
                () => publisher.TopicViews.CreateTopicViewAsync("v-bad", "not a view specification"));
            await publisher.TopicViews.CreateTopicViewAsync("v-good", "map ?a// to b/<path(1)> throttle to 1 update every 1 second");

            Assert.NotEmpty(refused.Reports);
            Assert.Equal(new[] { "v-good" }, (await subscriber.TopicViews.ListTopicViewsAsync()).Select(view => view.Name));
        }

        [Fact]
        public async Task ANotificationListenerHearsOfItsSelectedTopicsComingAndGoing()
        {
            var events = new BlockingCollection<string>();
            await publisher.TopicControl.AddTopicAsync("w/one", TopicType.STRING);
            // Selecting ?w/ reports the existing w/one as SELECTED. Adding w/two reports ADDED and
            // removing w/one reports REMOVED. Deselecting then reports only w/two, the one still
            // present.
            var registration = await subscriber.TopicNotifications.AddListenerAsync(new NotificationRecorder(events));

            await registration.SelectAsync("?w/");
            await publisher.TopicControl.AddTopicAsync("w/two", TopicType.JSON);
            await publisher.TopicControl.RemoveTopicsAsync("w/one");
            await registration.DeselectAsync("?w/");

            Assert.Equal(new[] { "SELECTED w/one STRING", "ADDED w/two JSON", "REMOVED w/one STRING", "DESELECTED w/two JSON" },
                Enumerable.Range(0, 4).Select(_ => NextOf(events)));
        }

        private static string NextOf(BlockingCollection<string> events)
        {
            // Waits up to Patience for the next event; on a timeout the assertion fails with "no
            // event came".
            Assert.True(events.TryTake(out var next, Patience), "no event came");
            return next;
        }

        /// <summary>A value stream that queues what it is told, for a test to wait on.</summary>
        internal sealed class Recorder<T> : IValueStream<T>
        {
            /// <summary>
            /// Each callback adds one formatted line. Next and Take block until lines arrive and
            /// return them in arrival order.
            /// </summary>
            private readonly BlockingCollection<string> events = new BlockingCollection<string>();

            public void OnSubscription(string topicPath, ITopicSpecification specification) =>
                events.Add($"subscribed {topicPath} {specification.Type}");

            public void OnUnsubscription(string topicPath, ITopicSpecification specification, TopicUnsubscribeReason reason) =>
                events.Add($"unsubscribed {topicPath} {reason}");

            /// <summary>
            /// IJSON values are written as their JSON text and other values by ToString; a null
            /// leaves nothing after the path.
            /// </summary>
            public void OnValue(string topicPath, ITopicSpecification specification, T oldValue, T newValue) =>
                events.Add($"value {topicPath} {(newValue is IJSON json ? json.ToJSONString() : newValue?.ToString())}");

            public void OnClose() => events.Add("closed");

            public void OnError(ErrorReason errorReason) => events.Add($"error {errorReason}");

            public string Next() => NextOf(events);

            /// <summary>
            /// Waits for each of count events in turn, so a missing event fails at Patience rather
            /// than giving a shorter array.
            /// </summary>
            public string[] Take(int count) => Enumerable.Range(0, count).Select(_ => Next()).ToArray();
        }

        /// <summary>
        /// Queues each missing-topic notification for the test to take; close and error are
        /// ignored.
        /// </summary>
        private sealed class MissingTopicStream : IMissingTopicNotificationStream
        {
            private readonly BlockingCollection<IMissingTopicNotification> notifications;

            public MissingTopicStream(BlockingCollection<IMissingTopicNotification> notifications)
            {
                this.notifications = notifications;
            }

            public void OnMissingTopic(IMissingTopicNotification notification) => notifications.Add(notification);

            public void OnClose()
            {
            }

            public void OnError(ErrorReason errorReason)
            {
            }
        }

        private sealed class NotificationRecorder : ITopicNotificationListener
        {
            private readonly BlockingCollection<string> events;

            public NotificationRecorder(BlockingCollection<string> events)
            {
                this.events = events;
            }

            /// <summary>
            /// Writes notifications as type, path and topic type. Descendant notifications carry
            /// "descendant" instead, so they never match the strings the tests expect.
            /// </summary>
            public void OnTopicNotification(string topicPath, ITopicSpecification specification, NotificationType type) =>
                events.Add($"{type} {topicPath} {specification.Type}");

            public void OnDescendantNotification(string topicPath, NotificationType type) =>
                events.Add($"{type} descendant {topicPath}");

            public void OnClose()
            {
            }

            public void OnError(ErrorReason errorReason)
            {
            }
        }
    }
}
