// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its time series: the event log of each time-series topic. An append
// (with the server's time or the timestamp given) adds an original event, an edit adds an edit event
// of an original one; both take the log's next sequence number (from 0, one series for originals and
// edits), have the session's principal as author, and go to the topic's subscribers as its new value
// in the time-series event encoding. A topic update that sets a time-series topic appends too. A range
// query selects original events by its view range and their edits by its edit range, and answers:
// for values, each selected event as its latest selected edit left it; for all edits, each event then
// its selected edits; for latest edits, each event then its latest selected edit; at most the limit
// of them, with the count selected.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.TimeSeries;
using EvteNex.ClientInterface.TimeSeries.Data;
using EvteNex.ClientInterface.TimeSeries.Query;
using EvteNex.ClientInterface.TimeSeries.Update;
using EvteNex.ClientInterface.Topics.Fetch;
using EvteNex.ClientInterface.Topics.Update;
using QueryRange = EvteNex.ClientInterface.TimeSeries.Query.Range;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        /// <summary>The time-series event encoding of an event whose value is kept as bytes.</summary>
        private static readonly TimeSeriesEventDataType<IBytes> TimeSeriesEvents =
            new TimeSeriesEventDataType<IBytes>("timeseriesevent-bytes", IBytesDataType.Instance);

        /// <summary>
        /// The event log of each time-series topic, in sequence order; the log goes with its topic.
        /// Used under the tree's gate.
        /// </summary>
        private readonly ConditionalWeakTable<TreeTopic, List<IEvent<IBytes>>> timeSeriesLogs =
            new ConditionalWeakTable<TreeTopic, List<IEvent<IBytes>>>();

        partial void RegisterTimeSeriesServices()
        {
            Handle(StandardServices.TIME_SERIES_APPEND, (session, request) =>
            {
                var append = (TimeSeriesAppendRequest)request;
                return Append(session, append.TopicPath, append.DataType, append.Value, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            });
            Handle(StandardServices.TIME_SERIES_TIMESTAMP_APPEND, (session, request) =>
            {
                var append = (TimeSeriesTimestampAppendRequest)request;
                return Append(session, append.TopicPath, append.DataType, append.Value, append.Timestamp);
            });
            Handle(StandardServices.TIME_SERIES_EDIT, (session, request) => Edit(session, (TimeSeriesEditRequest)request));
            Handle(StandardServices.RANGE_QUERY, (session, request) => SelectRange((RangeQueryRequest)request));
        }

        /// <summary>
        /// Whether an update typed as <paramref name="type"/> may set a time-series topic: one typed
        /// as the topic itself or as its event values.
        /// </summary>
        private static bool UpdatesTimeSeries(TreeTopic topic, TopicType type)
        {
            return topic.Specification.Type == TopicType.TIME_SERIES
                && (type == TopicType.TIME_SERIES
                    || type == UpdateUtilities.GetTopicTypeFromTypeName(EventValueType(topic).TypeName));
        }

        /// <summary>
        /// Sets a topic's value for a topic update; a time-series topic appends it as a new event
        /// of the updating session instead.
        /// </summary>
        private void SetOrAppend(ServerSession session, TreeTopic topic, byte[] value)
        {
            lock (TopicTree.Gate)
            {
                if (topic.Specification.Type == TopicType.TIME_SERIES)
                {
                    AppendEvent(session, topic, null, new Bytes(value, 0, value.Length), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                }
                else
                {
                    TopicTree.Set(topic, value);
                }
            }
        }

        private IEventMetadata Append(ServerSession session, string path, IDataType dataType, IBytes value, long timestamp)
        {
            lock (TopicTree.Gate)
            {
                var topic = TimeSeriesTopic(path);
                CheckEventValueType(topic, dataType);
                return AppendEvent(session, topic, null, value, timestamp).Metadata;
            }
        }

        private IEventMetadata Edit(ServerSession session, TimeSeriesEditRequest edit)
        {
            lock (TopicTree.Gate)
            {
                var topic = TimeSeriesTopic(edit.TopicPath);
                CheckEventValueType(topic, edit.DataType);
                var log = timeSeriesLogs.GetOrCreateValue(topic);
                var original = edit.OriginalSequence >= 0 && edit.OriginalSequence < log.Count
                    ? log[(int)edit.OriginalSequence]
                    : null;
                if (original == null || original.IsEditEvent)
                {
                    throw new ServiceFailure(ErrorReason.NO_SUCH_EVENT,
                        "Topic " + topic.Path + " has no original event with sequence " + edit.OriginalSequence);
                }
                return AppendEvent(session, topic, original.Metadata, edit.Value, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()).Metadata;
            }
        }

        /// <summary>
        /// Adds an event to a topic's log with the next sequence, as an edit of the original event
        /// given or, when none is, as an original event; its subscribers get it as the topic's value.
        /// </summary>
        private IEvent<IBytes> AppendEvent(ServerSession session, TreeTopic topic, IEventMetadata original, IBytes value, long timestamp)
        {
            var log = timeSeriesLogs.GetOrCreateValue(topic);
            var metadata = new EventMetadata(log.Count, timestamp, session.Principal ?? string.Empty);
            var bytes = value.ToByteArray();
            var added = Event<IBytes>.Create(metadata, original ?? metadata, new Bytes(bytes, 0, bytes.Length));
            log.Add(added);
            TopicTree.Set(topic, TimeSeriesEvents.ToBytes(added).ToByteArray());
            return added;
        }

        /// <summary>
        /// The time-series topic at a path: NO_SUCH_TOPIC when there is none, NOT_A_TIMESERIES_TOPIC
        /// when the topic there is of another type.
        /// </summary>
        private TreeTopic TimeSeriesTopic(string path)
        {
            var topic = TopicTree.Find(path)
                ?? throw new ServiceFailure(ErrorReason.NO_SUCH_TOPIC, "No topic at " + path);
            if (topic.Specification.Type != TopicType.TIME_SERIES)
            {
                throw new ServiceFailure(ErrorReason.NOT_A_TIMESERIES_TOPIC,
                    "Topic " + path + " is of type " + topic.Specification.Type + ", not a time series");
            }
            return topic;
        }

        /// <summary>The data type of a time-series topic's event values, named by its specification.</summary>
        private static IDataType EventValueType(TreeTopic topic)
        {
            return Diffusion.DataTypes.Get(topic.Specification.Properties[TopicSpecificationProperty.TimeSeriesEventValueType]);
        }

        /// <summary>Fails with INCOMPATIBLE_DATATYPE unless a value's data type is the topic's event value type.</summary>
        private static void CheckEventValueType(TreeTopic topic, IDataType dataType)
        {
            var eventValueType = EventValueType(topic);
            if (dataType.TypeName != eventValueType.TypeName)
            {
                throw new ServiceFailure(ErrorReason.INCOMPATIBLE_DATATYPE,
                    "Topic " + topic.Path + " has " + eventValueType.TypeName + " events, not " + dataType.TypeName);
            }
        }

        private RangeQueryResult SelectRange(RangeQueryRequest request)
        {
            lock (TopicTree.Gate)
            {
                var topic = TimeSeriesTopic(request.TopicPath);
                var parameters = request.Parameters;
                var log = timeSeriesLogs.GetOrCreateValue(topic);
                var originals = InRange(log.Where(candidate => !candidate.IsEditEvent).ToList(), parameters.ViewRange);
                var edits = InRange(log.Where(candidate => candidate.IsEditEvent).ToList(), parameters.EditRange);
                var selected = new List<IEvent<IBytes>>();
                foreach (var original in originals)
                {
                    var itsEdits = edits.Where(candidate => candidate.OriginalMetadata.Equals(original.Metadata)).ToList();
                    switch (parameters.QueryType)
                    {
                        case QueryType.VALUES:
                            selected.Add(itsEdits.LastOrDefault() ?? original);
                            break;
                        case QueryType.ALL_EDITS:
                            selected.Add(original);
                            selected.AddRange(itsEdits);
                            break;
                        case QueryType.LATEST_EDITS:
                            selected.Add(original);
                            selected.AddRange(itsEdits.Skip(itsEdits.Count - 1));
                            break;
                    }
                }
                var returned = selected.Take((int)Math.Min(parameters.Limit, int.MaxValue)).ToList();
                return new RangeQueryResult(EventValueType(topic), selected.Count, new ReadOnlyCollection<IEvent<IBytes>>(returned));
            }
        }

        /// <summary>
        /// The events of a list in sequence order that a range selects. An absolute or offset end
        /// selects the events between the anchor and the end, inclusive, in whichever order the two
        /// come; a next end the events from the anchor on, a previous end those up to the anchor,
        /// by count or by time from the anchor.
        /// </summary>
        private static List<IEvent<IBytes>> InRange(List<IEvent<IBytes>> events, QueryRange range)
        {
            var anchor = range.Anchor;
            var end = range.Span;
            long first;
            long last;
            switch (end.Type)
            {
                case PointType.NEXT_COUNT:
                    first = First(events, anchor);
                    last = first + Math.Min(end.Value, events.Count) - 1;
                    break;
                case PointType.PREVIOUS_COUNT:
                    last = Last(events, anchor);
                    first = last - Math.Min(end.Value, events.Count) + 1;
                    break;
                case PointType.NEXT_TIME:
                    first = First(events, anchor);
                    last = first - 1;
                    if (first < events.Count)
                    {
                        var from = AnchorTime(events, anchor, first);
                        while (last + 1 < events.Count && events[(int)last + 1].Metadata.Timestamp - from < end.Value)
                        {
                            last++;
                        }
                    }
                    break;
                case PointType.PREVIOUS_TIME:
                    last = Last(events, anchor);
                    first = last + 1;
                    if (last >= 0)
                    {
                        var to = AnchorTime(events, anchor, last);
                        while (first > 0 && to - events[(int)first - 1].Metadata.Timestamp < end.Value)
                        {
                            first--;
                        }
                    }
                    break;
                default:
                    first = First(events, anchor);
                    last = Last(events, end);
                    if (last < first)
                    {
                        first = First(events, end);
                        last = Last(events, anchor);
                    }
                    break;
            }
            first = Math.Max(first, 0);
            last = Math.Min(last, events.Count - 1);
            return last < first ? new List<IEvent<IBytes>>() : events.GetRange((int)first, (int)(last - first + 1));
        }

        /// <summary>
        /// The index of the first event at or after a point: the first at or after a sequence or a
        /// time, the first of the last n events, the first event.
        /// </summary>
        private static long First(List<IEvent<IBytes>> events, Point point)
        {
            switch (point.Type)
            {
                case PointType.ABSOLUTE_START:
                    return 0;
                case PointType.OFFSET_SEQUENCE:
                    return Math.Max(events.Count - point.Value, 0);
                default:
                    var found = events.FindIndex(candidate => Compare(candidate, point, events) >= 0);
                    return found < 0 ? events.Count : found;
            }
        }

        /// <summary>
        /// The index of the last event at or before a point: the last at or before a sequence or a
        /// time, the last before the last n events; -1 for the start, before which there is none.
        /// </summary>
        private static long Last(List<IEvent<IBytes>> events, Point point)
        {
            switch (point.Type)
            {
                case PointType.ABSOLUTE_START:
                    return -1;
                case PointType.OFFSET_SEQUENCE:
                    return Math.Max(events.Count - 1 - point.Value, -1);
                default:
                    return events.FindLastIndex(candidate => Compare(candidate, point, events) <= 0);
            }
        }

        /// <summary>
        /// Where an event is beside a sequence or time point: by its sequence, by its timestamp, or by
        /// its timestamp beside the newest event's less the offset.
        /// </summary>
        private static int Compare(IEvent<IBytes> candidate, Point point, List<IEvent<IBytes>> events)
        {
            switch (point.Type)
            {
                case PointType.ABSOLUTE_SEQUENCE:
                    return candidate.Metadata.Sequence.CompareTo(point.Value);
                case PointType.ABSOLUTE_TIME:
                case PointType.OFFSET_TIME:
                    return candidate.Metadata.Timestamp.CompareTo(AnchorTime(events, point, -1));
                default:
                    throw new ServiceFailure(ErrorReason.INVALID_DATA, "A range can't start or end at " + point);
            }
        }

        /// <summary>
        /// The time a point stands for: its own time, the newest event's time less its offset, or
        /// else the time of the event at the index it resolved to.
        /// </summary>
        private static long AnchorTime(List<IEvent<IBytes>> events, Point point, long index)
        {
            switch (point.Type)
            {
                case PointType.ABSOLUTE_TIME:
                    return point.Value;
                case PointType.OFFSET_TIME:
                    return events[events.Count - 1].Metadata.Timestamp - point.Value;
                default:
                    return events[(int)index].Metadata.Timestamp;
            }
        }
    }
}
