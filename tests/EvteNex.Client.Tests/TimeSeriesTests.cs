/*
 * A writer session appends and edits events on time-series topics, and a reader session receives
 * them through an EventRecorder and queries them by range, all against one local server started
 * per test. SubscribedSeries creates a series whose event values are strings, attaches the
 * reader's stream and subscribes, so the stream sees events from the first append onward. Query
 * applies a range to a string-typed range query, and Describe renders each event as
 * value@sequence, adding <original-sequence for edits, so results compare as short strings. The
 * assertions pin down how sequences are numbered and how each range picks events.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.StandIn.Server;
using Xunit;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// Time series through two sessions on the stand-in server: the writer appends and edits events
    /// and the reader receives them on its time-series stream and queries them by range.
    /// </summary>
    public class TimeSeriesTests : IDisposable
    {
        /// <summary>
        /// How long EventRecorder.Take waits for each event before throwing.
        /// </summary>
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(30);

        private readonly StandInServer server = new StandInServer();
        private readonly ISession writer;
        private readonly ISession reader;

        public TimeSeriesTests()
        {
            server.Start();
            // The principal "writer" is what the Author of appended events reports.
            writer = Diffusion.Sessions.Principal("writer").Password("pw").Open($"ws://127.0.0.1:{server.Port}");
            reader = Diffusion.Sessions.Open($"ws://127.0.0.1:{server.Port}");
        }

        public void Dispose()
        {
            // Both sessions are closed before the server is disposed.
            writer.Close();
            reader.Close();
            server.Dispose();
        }

        /// <summary>Adds a time series of strings at a path; the reader subscribes to it with a time-series stream.</summary>
        private async Task<EventRecorder> SubscribedSeries(string path)
        {
            // The "string" event value type is why appending a long? value to such a series fails.
            await writer.TopicControl.AddTopicAsync(path, Diffusion.NewSpecification(TopicType.TIME_SERIES)
                .WithProperty(TopicSpecificationProperty.TimeSeriesEventValueType, "string"));
            var stream = new EventRecorder();
            // The stream is added before subscribing so no event from the subscription onward is
            // missed.
            reader.Topics.AddTimeSeriesStream(path, stream);
            await reader.Topics.SubscribeAsync(path);
            return stream;
        }

        /// <summary>The reader's query of a path, each event described as <see cref="Describe"/> does.</summary>
        private async Task<string[]> Query(Func<IRangeQuery<string>, IRangeQuery<string>> range, string path)
        {
            // The range lambda is applied to a fresh string-typed query and the query is run
            // against path.
            var result = await range(reader.TimeSeries.RangeQuery.As<string>()).SelectFromAsync(path);
            return result.Events.Select(Describe).ToArray();
        }

        /// <summary>An event as its value, its sequence and, for an edit, its original's sequence: "b2@4&lt;1".</summary>
        private static string Describe(IEvent<string> e) =>
            e.IsEditEvent ? $"{e.Value}@{e.Metadata.Sequence}<{e.OriginalMetadata.Sequence}" : $"{e.Value}@{e.Metadata.Sequence}";

        [Fact]
        public async Task AppendedEventsReachAnotherSessionsTimeSeriesStream()
        {
            var stream = await SubscribedSeries("ts/append");

            // Sequences start at 0 and go up by one for each event: "one" gets 0 and "two" gets 1.
            var first = await writer.TimeSeries.AppendAsync("ts/append", "one");
            var second = await writer.TimeSeries.AppendAsync("ts/append", "two");

            var received = stream.Take(2);
            Assert.Equal(new[] { "one@0", "two@1" }, received.Select(Describe));
            // The metadata returned by the append equals the metadata on the event the reader
            // receives.
            Assert.Equal(first, received[0].Metadata);
            Assert.Equal(second, received[1].Metadata);
            Assert.Equal("writer", second.Author);
        }

        [Fact]
        public async Task ATimestampedAppendKeepsItsTimestamp()
        {
            var stream = await SubscribedSeries("ts/stamped");

            // 1,000,000 milliseconds after the Unix epoch; Timestamp reports it in the same
            // milliseconds.
            var metadata = await writer.TimeSeries.AppendAsync("ts/stamped", "then", DateTimeOffset.FromUnixTimeMilliseconds(1_000_000));

            Assert.Equal(1_000_000, metadata.Timestamp);
            Assert.Equal(metadata, stream.Take(1)[0].Metadata);
        }

        [Fact]
        public async Task AnEditReachesTheStreamAsAnEditOfItsOriginal()
        {
            var stream = await SubscribedSeries("ts/edit");

            var original = await writer.TimeSeries.AppendAsync("ts/edit", "draft");
            // An edit is a new event with its own sequence, so it gets 1 and points back to
            // original sequence 0.
            var edit = await writer.TimeSeries.EditAsync("ts/edit", original.Sequence, "final");

            // Element 0 is the original "draft"; element 1 is the edit.
            var received = stream.Take(2)[1];
            Assert.Equal("final@1<0", Describe(received));
            Assert.Equal(edit, received.Metadata);
            Assert.Equal(original, received.OriginalMetadata);
        }

        [Fact]
        public async Task AValuesQueryGivesEachEventAsItsLatestEditLeftIt()
        {
            await SubscribedSeries("ts/values");
            foreach (var value in new[] { "a", "b", "c" })
            {
                await writer.TimeSeries.AppendAsync("ts/values", value);
            }
            // Appends took sequences 0 to 2, so these edits of event 1 get sequences 3 and 4.
            await writer.TimeSeries.EditAsync("ts/values", 1, "b2");
            await writer.TimeSeries.EditAsync("ts/values", 1, "b3");

            // A value query shows each event in its original place as its latest edit left it:
            // event 1 appears as b3 with sequence 4, and the superseded b2 is absent.
            var all = await reader.TimeSeries.RangeQuery.As<string>().SelectFromAsync("ts/values");
            // Limit(2) keeps the first two results but still reports SelectedCount 3 and
            // IsComplete false.
            var limited = await reader.TimeSeries.RangeQuery.As<string>().Limit(2).SelectFromAsync("ts/values");

            Assert.Equal(new[] { "a@0", "b3@4<1", "c@2" }, all.Events.Select(Describe));
            Assert.Equal(StreamStructure.VALUE_EVENT_STREAM, all.StreamStructure);
            Assert.True(all.IsComplete);
            Assert.Equal(new[] { "a@0", "b3@4<1" }, limited.Events.Select(Describe));
            Assert.Equal(3, limited.SelectedCount);
            Assert.False(limited.IsComplete);
        }

        [Fact]
        public async Task RangesSelectBySequenceCountAndTime()
        {
            await SubscribedSeries("ts/range");
            for (int i = 0; i < 6; i++)
            {
                // Event e i gets sequence i and timestamp 1000 × (i + 1): e0 at 1000 through e5 at
                // 6000.
                await writer.TimeSeries.AppendAsync("ts/range", "e" + i, DateTimeOffset.FromUnixTimeMilliseconds(1000 * (i + 1)));
            }

            // From(1).To(3) includes both ends: sequences 1, 2 and 3.
            Assert.Equal(new[] { "e1@1", "e2@2", "e3@3" }, await Query(q => q.From(1).To(3), "ts/range"));
            // ToStart runs from the first event up to and including sequence 2.
            Assert.Equal(new[] { "e0@0", "e1@1", "e2@2" }, await Query(q => q.From(2).ToStart(), "ts/range"));
            // FromLast(2) keeps the last two of the six events.
            Assert.Equal(new[] { "e4@4", "e5@5" }, await Query(q => q.FromLast(2), "ts/range"));
            // UntilLast(4) drops the last four events, leaving 6 − 4 = 2.
            Assert.Equal(new[] { "e0@0", "e1@1" }, await Query(q => q.UntilLast(4), "ts/range"));
            // Next(2) takes two events starting at sequence 1.
            Assert.Equal(new[] { "e1@1", "e2@2" }, await Query(q => q.From(1).Next(2), "ts/range"));
            // Previous(2) takes two events ending at sequence 4.
            Assert.Equal(new[] { "e3@3", "e4@4" }, await Query(q => q.From(4).Previous(2), "ts/range"));
            // The window starts at 2000 (e1) and spans 2000 ms; e2 at 3000 is in, and e3 at 4000
            // is not selected.
            Assert.Equal(new[] { "e1@1", "e2@2" },
                await Query(q => q.From(DateTimeOffset.FromUnixTimeMilliseconds(2000)).NextMilliseconds(2000), "ts/range"));
            // Measured back from the last timestamp, 6000, this selects e4 at 5000 and e5 at 6000.
            Assert.Equal(new[] { "e4@4", "e5@5" }, await Query(q => q.FromLastMilliseconds(1000), "ts/range"));
        }

        [Fact]
        public async Task EditQueriesGiveEachEventWithItsEdits()
        {
            await SubscribedSeries("ts/edits");
            // The sequences follow the order of calls: a 0, b 1, a1 2, b1 3, a2 4.
            await writer.TimeSeries.AppendAsync("ts/edits", "a");
            await writer.TimeSeries.AppendAsync("ts/edits", "b");
            await writer.TimeSeries.EditAsync("ts/edits", 0, "a1");
            await writer.TimeSeries.EditAsync("ts/edits", 1, "b1");
            await writer.TimeSeries.EditAsync("ts/edits", 0, "a2");

            // An edit query lists each original followed by all its edits in sequence order.
            var all = await reader.TimeSeries.RangeQuery.ForEdits().As<string>().SelectFromAsync("ts/edits");

            Assert.Equal(new[] { "a@0", "a1@2<0", "a2@4<0", "b@1", "b1@3<1" }, all.Events.Select(Describe));
            Assert.Equal(StreamStructure.EDIT_EVENT_STREAM, all.StreamStructure);
            // LatestEdits keeps each original with only its newest edit, so a1 drops out.
            Assert.Equal(new[] { "a@0", "a2@4<0", "b@1", "b1@3<1" }, await Query(q => q.ForEdits().LatestEdits(), "ts/edits"));
        }

        [Fact]
        public async Task AppendingOrEditingWhatTheTopicCannotTakeFails()
        {
            await SubscribedSeries("ts/typed");
            await writer.TimeSeries.AppendAsync("ts/typed", "only");
            // A plain string topic, not a time series, for the incompatible-topic case.
            await writer.TopicControl.AddTopicAsync("plain", TopicType.STRING);

            await Assert.ThrowsAsync<IncompatibleTopicException>(() => writer.TimeSeries.AppendAsync("plain", "x"));
            await Assert.ThrowsAsync<NoSuchTopicException>(() => writer.TimeSeries.AppendAsync("nowhere", "x"));
            // A long? value does not match the series' "string" event type.
            await Assert.ThrowsAsync<IncompatibleDatatypeException>(() => writer.TimeSeries.AppendAsync("ts/typed", (long?)1));
            // Only sequence 0 exists on this series, so there is no event 5 to edit.
            await Assert.ThrowsAsync<NoSuchEventException>(() => writer.TimeSeries.EditAsync("ts/typed", 5, "x"));
        }

        [Fact]
        public async Task AnInvalidRangeQueryFails()
        {
            await SubscribedSeries("ts/query");
            await writer.TopicControl.AddTopicAsync("not/series", TopicType.STRING);

            // These two fail while the query is being built, before any request, so they use the
            // synchronous Assert.Throws.
            Assert.Throws<InvalidOperationException>(() => reader.TimeSeries.RangeQuery.AllEdits());
            Assert.Throws<InvalidOperationException>(() => reader.TimeSeries.RangeQuery.ForEdits().EditRange());
            // Rejected because the topic is not a time series.
            await Assert.ThrowsAsync<IncompatibleTopicException>(() => reader.TimeSeries.RangeQuery.SelectFromAsync("not/series"));
            // Rejected because the query's value type does not match the series' "string" events.
            await Assert.ThrowsAsync<IncompatibleTopicException>(() => reader.TimeSeries.RangeQuery.As<long?>().SelectFromAsync("ts/query"));
        }

        /// <summary>
        /// Keeps only delivered events; subscription, unsubscription, close and error callbacks
        /// record nothing.
        /// </summary>
        private sealed class EventRecorder : IValueStream<IEvent<string>>
        {
            private readonly BlockingCollection<IEvent<string>> events = new BlockingCollection<IEvent<string>>();

            public void OnSubscription(string topicPath, ITopicSpecification specification)
            {
            }

            public void OnUnsubscription(string topicPath, ITopicSpecification specification, TopicUnsubscribeReason reason)
            {
            }

            /// <summary>
            /// Records the new event; the previous one is ignored.
            /// </summary>
            public void OnValue(string topicPath, ITopicSpecification specification, IEvent<string> oldValue, IEvent<string> newValue) =>
                events.Add(newValue);

            public void OnClose()
            {
            }

            public void OnError(ErrorReason errorReason)
            {
            }

            /// <summary>
            /// Throws TimeoutException as soon as one event fails to arrive within Patience, so a
            /// test stops there.
            /// </summary>
            public IEvent<string>[] Take(int count) =>
                Enumerable.Range(0, count).Select(_ => events.TryTake(out var next, Patience) ? next : throw new TimeoutException()).ToArray();
        }
    }
}
