// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its topic tree: the topics (path, id, specification, value), each
// session's subscriptions by selector and scope, and the messages that follow a change: a session
// that comes to select a topic gets NOTIFY_SUBSCRIPTION with the topic's specification and then its
// value and every new value as topic messages; one that stops selecting it, or whose topic goes, gets
// NOTIFY_UNSUBSCRIPTION. Topic-notification listeners (TopicNotifications.cs) are told of the same
// changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.CommandServices.Commands;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.TopicDetails.Details.Info;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.StandIn.Server
{
    /// <summary>
    /// One topic of the tree. A topic removed and added again is a new <see cref="TreeTopic"/> with a
    /// new id.
    /// </summary>
    internal sealed class TreeTopic
    {
        public int Id { get; }

        public string Path { get; }

        public ITopicSpecification Specification { get; }

        /// <summary>The current value in its data type's bytes; null while the topic has none.</summary>
        public byte[] Value { get; internal set; }

        /// <summary>False for a topic whose specification says DONT_RETAIN_VALUE.</summary>
        public bool RetainsValue =>
            !(Specification.Properties.TryGetValue(TopicSpecificationProperty.DontRetainValue, out var dont) && dont == "true");

        public TreeTopic(int id, string path, ITopicSpecification specification)
        {
            Id = id;
            Path = path;
            Specification = specification;
        }
    }

    /// <summary>
    /// The topic tree of the stand-in and the subscriptions of its sessions.
    /// </summary>
    /// <remarks>
    /// The other parts of the stand-in use it through <see cref="StandInServer.TopicTree"/>:
    /// <see cref="Add"/> a topic, <see cref="Set"/> its value (every subscriber gets it),
    /// <see cref="Subscribe"/> or <see cref="Unsubscribe"/> a session by selector and scope (the session
    /// gets the notifications that follow, with the reason given), <see cref="Remove"/> topics by selector.
    /// A compound change (a check and then a set) holds <see cref="Gate"/> around both.
    /// </remarks>
    internal sealed partial class TopicTree
    {
        private readonly StandInServer server;
        private readonly SortedDictionary<string, TreeTopic> topics = new SortedDictionary<string, TreeTopic>(PathComparer.Instance);
        private readonly Dictionary<ServerSession, SessionTopics> sessions = new Dictionary<ServerSession, SessionTopics>();
        private int lastTopicId;

        /// <summary>The lock that every change of the tree and of the sessions' selections holds.</summary>
        public object Gate { get; } = new object();

        public TopicTree(StandInServer server)
        {
            this.server = server;
        }

        /// <summary>The topic at a path, or null.</summary>
        public TreeTopic Find(string path)
        {
            lock (Gate)
            {
                return topics.TryGetValue(path, out var topic) ? topic : null;
            }
        }

        /// <summary>The topics a selector selects, in path order.</summary>
        public IReadOnlyList<TreeTopic> Select(string selector)
        {
            var parsed = ParseSelector(selector);
            lock (Gate)
            {
                return topics.Values.Where(topic => parsed.Selects(topic.Path)).ToList();
            }
        }

        /// <summary>
        /// Adds a topic, with a first value or none. An existing topic with an equal specification is
        /// left as it is (Exists); one with another specification fails with TOPIC_EXISTS_MISMATCH.
        /// </summary>
        public AddTopicResult Add(string path, ITopicSpecification specification, byte[] value = null)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ServiceFailure(ErrorReason.TOPIC_PATH_INVALID, "A topic path can't be empty");
            }
            if (specification.Type == TopicType.TIME_SERIES
                && !specification.Properties.ContainsKey(TopicSpecificationProperty.TimeSeriesEventValueType))
            {
                throw new ServiceFailure(ErrorReason.TOPIC_SPECIFICATION_INVALID,
                    "A time series topic needs the " + TopicSpecificationProperty.TimeSeriesEventValueType + " property");
            }
            lock (Gate)
            {
                if (topics.TryGetValue(path, out var existing))
                {
                    if (!SameSpecification(existing.Specification, specification))
                    {
                        throw new ServiceFailure(ErrorReason.TOPIC_EXISTS_MISMATCH,
                            "Topic " + path + " exists with another specification: " + existing.Specification);
                    }
                    return AddTopicResult.Exists;
                }
                var topic = new TreeTopic(++lastTopicId, path, specification);
                topics.Add(path, topic);
                foreach (var state in sessions.Values)
                {
                    Refresh(state, TopicUnsubscribeReason.REMOVAL);
                }
                RefreshListeners(NotificationType.ADDED, NotificationType.REMOVED);
                if (value != null)
                {
                    Set(topic, value);
                }
                return AddTopicResult.Created;
            }
        }

        /// <summary>
        /// Sets a topic's value and sends it to every subscriber: as a value, or as the binary delta
        /// given (which takes the topic from its value before to <paramref name="value"/>).
        /// </summary>
        public void Set(TreeTopic topic, byte[] value, byte[] delta = null)
        {
            lock (Gate)
            {
                if (topic.RetainsValue)
                {
                    topic.Value = value;
                }
                foreach (var state in sessions.Values.Where(state => state.Subscribed.Contains(topic)))
                {
                    state.Session.Send(delta == null
                        ? new TopicMessage(MessageType.TOPIC_VALUE, topic.Id, value)
                        : new TopicMessage(MessageType.TOPIC_DELTA, topic.Id, delta));
                }
            }
        }

        /// <summary>Removes the topics a selector selects; returns how many.</summary>
        public int Remove(string selector)
        {
            lock (Gate)
            {
                var removed = Select(selector);
                foreach (var topic in removed)
                {
                    topics.Remove(topic.Path);
                }
                foreach (var state in sessions.Values)
                {
                    Refresh(state, TopicUnsubscribeReason.REMOVAL);
                }
                RefreshListeners(NotificationType.ADDED, NotificationType.REMOVED);
                return removed.Count;
            }
        }

        /// <summary>Subscribes a session to the topics a selector selects, in a selection scope.</summary>
        public void Subscribe(ServerSession session, string selector, string scope)
        {
            var parsed = ParseSelector(selector);
            lock (Gate)
            {
                var state = StateOf(session);
                if (!state.Scopes.TryGetValue(scope, out var selection))
                {
                    state.Scopes[scope] = selection = new Selection();
                }
                selection.Add(parsed, true);
                Refresh(state, TopicUnsubscribeReason.REQUESTED);
            }
        }

        /// <summary>
        /// Unsubscribes a session from the topics a selector selects, in one scope or, when the scope
        /// is null, in every scope; a topic it no longer selects in any scope is unsubscribed with the
        /// reason given.
        /// </summary>
        public void Unsubscribe(ServerSession session, string selector, string scope, TopicUnsubscribeReason reason)
        {
            var parsed = ParseSelector(selector);
            lock (Gate)
            {
                var state = StateOf(session);
                foreach (var entry in state.Scopes.Where(entry => scope == null || entry.Key == scope))
                {
                    entry.Value.Add(parsed, false);
                }
                Refresh(state, reason);
            }
        }

        /// <summary>Parses a selector expression, failing with INVALID_DATA when it is not one.</summary>
        public static ITopicSelector ParseSelector(string expression)
        {
            try
            {
                return Diffusion.TopicSelectors.Parse(expression);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                throw new ServiceFailure(ErrorReason.INVALID_DATA, "Invalid topic selector '" + expression + "': " + e.Message);
            }
        }

        /// <summary>
        /// The topic state of a session, made on first use; it goes when the session closes.
        /// </summary>
        private SessionTopics StateOf(ServerSession session)
        {
            if (!sessions.TryGetValue(session, out var state))
            {
                sessions[session] = state = new SessionTopics(session);
                session.Closing += closed =>
                {
                    lock (Gate)
                    {
                        sessions.Remove(closed);
                    }
                };
            }
            return state;
        }

        /// <summary>
        /// Brings a session's subscriptions in line with its selections and the tree: a topic newly
        /// selected is notified with its value, one no longer selected (or gone) is unsubscribed.
        /// </summary>
        private void Refresh(SessionTopics state, TopicUnsubscribeReason reason)
        {
            var wanted = topics.Values.Where(topic => state.Scopes.Values.Any(selection => selection.Selects(topic.Path))).ToList();
            foreach (var topic in state.Subscribed.Except(wanted).ToList())
            {
                state.Subscribed.Remove(topic);
                server.SendOneWay(state.Session, StandardServices.NOTIFY_UNSUBSCRIPTION,
                    new UnsubscriptionNotification(topic.Id, topics.ContainsValue(topic) ? reason : TopicUnsubscribeReason.REMOVAL));
            }
            foreach (var topic in wanted.Except(state.Subscribed).ToList())
            {
                state.Subscribed.Add(topic);
                server.SendOneWay(state.Session, StandardServices.NOTIFY_SUBSCRIPTION,
                    new TopicSpecificationInfo(topic.Id, topic.Path, topic.Specification));
                if (topic.Value != null)
                {
                    state.Session.Send(new TopicMessage(MessageType.TOPIC_VALUE, topic.Id, topic.Value));
                }
            }
        }

        /// <summary>Two specifications are the same when their types and properties are.</summary>
        private static bool SameSpecification(ITopicSpecification one, ITopicSpecification other)
        {
            return one.Type == other.Type
                && one.Properties.Count == other.Properties.Count
                && one.Properties.All(property =>
                    other.Properties.TryGetValue(property.Key, out var value) && value == property.Value);
        }

        /// <summary>The topic state of one session.</summary>
        private sealed class SessionTopics
        {
            public ServerSession Session { get; }

            /// <summary>The session's selections, by selection scope.</summary>
            public Dictionary<string, Selection> Scopes { get; } = new Dictionary<string, Selection>();

            /// <summary>The topics the session has been notified of and not unsubscribed from.</summary>
            public HashSet<TreeTopic> Subscribed { get; } = new HashSet<TreeTopic>();

            /// <summary>The session's topic-notification listeners, by the id of their conversation.</summary>
            public Dictionary<long, NotificationListener> Listeners { get; } = new Dictionary<long, NotificationListener>();

            public SessionTopics(ServerSession session)
            {
                Session = session;
            }
        }
    }

    /// <summary>
    /// The paths chosen by an ordered list of selectors: each one selects, or deselects, the paths it
    /// matches, and the latest one that matches a path decides.
    /// </summary>
    internal sealed class Selection
    {
        private readonly List<(ITopicSelector Selector, bool Selected)> entries = new List<(ITopicSelector, bool)>();

        public void Add(ITopicSelector selector, bool selected)
        {
            entries.RemoveAll(entry => entry.Selector.Expression == selector.Expression);
            entries.Add((selector, selected));
        }

        /// <summary>The selectors, oldest first, each with whether it selects or deselects.</summary>
        public IReadOnlyList<(ITopicSelector Selector, bool Selected)> Entries => entries;

        public bool Selects(string path)
        {
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                if (entries[i].Selector.Selects(path))
                {
                    return entries[i].Selected;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Orders topic paths part by part, so that a path comes just before the paths below it.
    /// </summary>
    internal sealed class PathComparer : IComparer<string>
    {
        public static readonly PathComparer Instance = new PathComparer();

        public int Compare(string x, string y)
        {
            var xs = x.Split('/');
            var ys = y.Split('/');
            for (int i = 0; i < Math.Min(xs.Length, ys.Length); i++)
            {
                var part = string.CompareOrdinal(xs[i], ys[i]);
                if (part != 0)
                {
                    return part;
                }
            }
            return xs.Length.CompareTo(ys.Length);
        }
    }

    /// <summary>
    /// A TOPIC_VALUE or TOPIC_DELTA message: the topic id, then the value's (or the delta's) bytes.
    /// </summary>
    internal sealed class TopicMessage : IMessage
    {
        private readonly int topicId;
        private readonly byte[] body;

        public MessageType Type { get; }

        public int Size => 4 + body.Length;

        public TopicMessage(MessageType type, int topicId, byte[] body)
        {
            Type = type;
            this.topicId = topicId;
            this.body = body;
        }

        public void Write(Stream outputStream)
        {
            outputStream.WriteByte(Type.ToByte());
            EncodedDataCodec.WriteInt32(outputStream, topicId);
            outputStream.Write(body, 0, body.Length);
        }
    }
}
