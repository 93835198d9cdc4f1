// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its topic notifications: a session's listener (known by the
// conversation id of its registration) selects and deselects paths, and is told of the topics it
// selects (SELECTED and DESELECTED as its selection changes, ADDED and REMOVED as the tree changes)
// and of the immediate descendants of selected paths that have topics below them but aren't
// selected themselves.
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Topics.Notifications;

namespace EvteNex.StandIn.Server
{
    internal sealed partial class TopicTree
    {
        /// <summary>
        /// Selects, or deselects, the paths of a selector for a session's notification listener.
        /// </summary>
        public void SelectNotifications(ServerSession session, ConversationId listenerId, string selector, bool selected)
        {
            var parsed = ParseSelector(selector);
            lock (Gate)
            {
                var state = StateOf(session);
                if (!state.Listeners.TryGetValue(listenerId.Id, out var listener))
                {
                    state.Listeners[listenerId.Id] = listener = new NotificationListener(listenerId);
                }
                listener.Selection.Add(parsed, selected);
                Refresh(session, listener, NotificationType.SELECTED, NotificationType.DESELECTED);
            }
        }

        /// <summary>Forgets a session's notification listener.</summary>
        public void CloseNotifications(ServerSession session, ConversationId listenerId)
        {
            lock (Gate)
            {
                StateOf(session).Listeners.Remove(listenerId.Id);
            }
        }

        private void RefreshListeners(NotificationType added, NotificationType removed)
        {
            foreach (var state in sessions.Values)
            {
                foreach (var listener in state.Listeners.Values)
                {
                    Refresh(state.Session, listener, added, removed);
                }
            }
        }

        /// <summary>
        /// Tells a listener what it now selects that it didn't (as <paramref name="added"/>) and what
        /// it no longer selects (as <paramref name="removed"/>).
        /// </summary>
        private void Refresh(ServerSession session, NotificationListener listener, NotificationType added, NotificationType removed)
        {
            var selected = new Dictionary<string, ITopicSpecification>();
            var descendants = new HashSet<string>();
            foreach (var topic in topics.Values)
            {
                if (listener.Selection.Selects(topic.Path))
                {
                    selected[topic.Path] = topic.Specification;
                }
                else if (DescendantPath(listener.Selection, topic.Path) is string descendant)
                {
                    descendants.Add(descendant);
                }
            }
            foreach (var gone in listener.Topics.Where(entry => !selected.ContainsKey(entry.Key)))
            {
                server.SendOneWay(session, StandardServices.TOPIC_NOTIFICATION_EVENTS,
                    new TopicNotificationEvent(listener.Id, gone.Key, removed, gone.Value));
            }
            foreach (var gone in listener.Descendants.Except(descendants))
            {
                server.SendOneWay(session, StandardServices.TOPIC_DESCENDANT_EVENTS, new TopicDescendantEvent(listener.Id, gone, removed));
            }
            foreach (var come in selected.Where(entry => !listener.Topics.ContainsKey(entry.Key)))
            {
                server.SendOneWay(session, StandardServices.TOPIC_NOTIFICATION_EVENTS,
                    new TopicNotificationEvent(listener.Id, come.Key, added, come.Value));
            }
            foreach (var come in descendants.Except(listener.Descendants))
            {
                server.SendOneWay(session, StandardServices.TOPIC_DESCENDANT_EVENTS, new TopicDescendantEvent(listener.Id, come, added));
            }
            listener.Topics = selected;
            listener.Descendants = descendants;
        }

        /// <summary>
        /// The immediate descendant of the nearest selected path above a path, or null when no path
        /// above it is selected.
        /// </summary>
        private static string DescendantPath(Selection selection, string path)
        {
            for (int slash = path.LastIndexOf('/'); slash > 0; slash = path.LastIndexOf('/', slash - 1))
            {
                if (selection.Selects(path.Substring(0, slash)))
                {
                    var end = path.IndexOf('/', slash + 1);
                    return end < 0 ? path : path.Substring(0, end);
                }
            }
            return null;
        }

        /// <summary>One notification listener of a session and what it has been told.</summary>
        private sealed class NotificationListener
        {
            public ConversationId Id { get; }

            public Selection Selection { get; } = new Selection();

            /// <summary>The selected topics it has been told of, with their specifications.</summary>
            public Dictionary<string, ITopicSpecification> Topics { get; set; } = new Dictionary<string, ITopicSpecification>();

            /// <summary>The descendant paths it has been told of.</summary>
            public HashSet<string> Descendants { get; set; } = new HashSet<string>();

            public NotificationListener(ConversationId id)
            {
                Id = id;
            }
        }
    }
}
