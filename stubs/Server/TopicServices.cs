// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its topic services: subscribing and unsubscribing (TopicTree.cs keeps
// the subscriptions and sends what follows), adding and removing topics, the missing-topic handlers
// (a subscription that selects no topic, under a handler's path, is passed to that handler before it
// is answered), fetching topics by selector, range, type and limit, the topic views (kept by name,
// with the roles of the session that created them), and the selections of topic-notification
// listeners. The update services are in TopicUpdateServices.cs. A topic view's specification is kept
// as it was given and not run: the stand-in makes no reference topics; one that does not have the
// form "map <topic selector> to <path template>" (optional clauses may follow) is refused.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Topics;
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Subscription;
using EvteNex.ClientInterface.Topics;
using EvteNex.ClientInterface.Topics.Control;
using EvteNex.ClientInterface.Topics.Fetch;
using EvteNex.ClientInterface.Topics.Notifications;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        private readonly Dictionary<string, TopicView> topicViews = new Dictionary<string, TopicView>();
        private readonly List<MissingTopicHandler> missingTopicHandlers = new List<MissingTopicHandler>();

        /// <summary>
        /// The topic tree, through which the other parts of the stand-in add topics, set values and
        /// subscribe sessions.
        /// </summary>
        internal TopicTree TopicTree { get; private set; }

        partial void RegisterTopicServices()
        {
            TopicTree = new TopicTree(this);
            Handle(StandardServices.SUBSCRIBE, Subscribe);
            Handle(StandardServices.UNSUBSCRIBE, (session, request) =>
            {
                var selection = (TopicSelectionRequest)request;
                TopicTree.Unsubscribe(session, selection.TopicSelector, selection.Scope, TopicUnsubscribeReason.REQUESTED);
                return null;
            });
            Handle(StandardServices.UNSUBSCRIBE_ALL, (session, request) =>
            {
                TopicTree.Unsubscribe(session, ((UnsubscribeAllRequest)request).TopicSelector, null, TopicUnsubscribeReason.REQUESTED);
                return null;
            });
            Handle(StandardServices.TOPIC_ADD, (session, request) =>
            {
                var add = (TopicAddRequest)request;
                return TopicTree.Add(add.Path, add.Specification);
            });
            Handle(StandardServices.TOPIC_REMOVAL, (session, request) =>
                new TopicRemovalResult(TopicTree.Remove(((RemoveTopicsRequest)request).Expression)));
            Handle(StandardServices.TOPIC_CONTROL_REGISTRATION, (session, request) =>
            {
                var registration = (TopicControlRegistrationRequest)request;
                lock (missingTopicHandlers)
                {
                    missingTopicHandlers.Add(new MissingTopicHandler(session, registration.Parameters, registration.ConversationId));
                }
                return null;
            });
            Handle(StandardServices.TOPIC_CONTROL_DEREGISTRATION, (session, request) =>
            {
                lock (missingTopicHandlers)
                {
                    missingTopicHandlers.RemoveAll(handler =>
                        handler.Session == session && handler.Parameters.Equals((TopicControlRegistrationParameters)request));
                }
                return null;
            });
            Handle(StandardServices.FETCH_QUERY, (session, request) => Fetch((FetchQuery)request));
            RegisterTopicViewServices();
            Handle(StandardServices.TOPIC_NOTIFICATION_SELECTION, (session, request) =>
            {
                var selection = (TopicNotificationSelection)request;
                TopicTree.SelectNotifications(session, selection.ConversationId, selection.TopicSelector, true);
                return null;
            });
            Handle(StandardServices.TOPIC_NOTIFICATION_DESELECTION, (session, request) =>
            {
                var selection = (TopicNotificationSelection)request;
                TopicTree.SelectNotifications(session, selection.ConversationId, selection.TopicSelector, false);
                return null;
            });
            Handle(StandardServices.TOPIC_NOTIFICATION_DEREGISTRATION, (session, request) =>
            {
                TopicTree.CloseNotifications(session, (ConversationId)request);
                return null;
            });
            RegisterTopicUpdateServices();
        }

        /// <summary>
        /// Subscribes the session. A selector that selects no topic is first passed to the
        /// missing-topic handler of the nearest path above it, and answered when the handler has
        /// answered.
        /// </summary>
        private void Subscribe(ServerSession session, object request, Responder responder)
        {
            var selection = (TopicSelectionRequest)request;
            TopicTree.Subscribe(session, selection.TopicSelector, selection.Scope);
            var handler = TopicTree.Select(selection.TopicSelector).Count == 0
                ? MissingTopicHandlerFor(TopicTree.ParseSelector(selection.TopicSelector).PathPrefix)
                : null;
            if (handler == null)
            {
                responder.Respond(null);
                return;
            }
            SendRequest(handler.Session, StandardServices.MISSING_TOPIC,
                    new MissingTopicRequest(
                        selection.TopicSelector,
                        new Dictionary<string, string>(session.Properties),
                        new List<string>(),
                        handler.ConversationId))
                .ContinueWith(answered => responder.Respond(null));
        }

        /// <summary>The missing-topic handler of an open session nearest above a path, or null.</summary>
        private MissingTopicHandler MissingTopicHandlerFor(string path)
        {
            lock (missingTopicHandlers)
            {
                return missingTopicHandlers
                    .Where(handler => !handler.Session.Closed
                        && (path == handler.Parameters.Path || path.StartsWith(handler.Parameters.Path + "/")))
                    .OrderByDescending(handler => handler.Parameters.Path.Length)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Answers a fetch: the selected topics of the types asked for, within the range, in path
        /// order; at most the limit of them (the first, or with a negative limit the last), at most
        /// the deep-branch limit below each branch at the deep-branch depth, and as many as fit the
        /// maximum result size. HasMore tells that some were left out.
        /// </summary>
        private FetchQueryResult Fetch(FetchQuery query)
        {
            var types = new HashSet<TopicType>(query.TopicTypes);
            var branchCounts = new Dictionary<string, int>();
            var candidates = TopicTree.Select(query.Selector)
                .Where(topic => types.Contains(topic.Specification.Type) && InRange(topic.Path, query.Range))
                .Where(topic =>
                {
                    var parts = topic.Path.Split('/');
                    if (parts.Length <= query.DeepBranchDepth)
                    {
                        return true;
                    }
                    var branch = string.Join("/", parts.Take(query.DeepBranchDepth));
                    branchCounts.TryGetValue(branch, out var count);
                    branchCounts[branch] = count + 1;
                    return count < query.DeepBranchLimit;
                })
                .ToList();
            var hasMore = candidates.Count > System.Math.Abs((long)query.Limit);
            if (hasMore)
            {
                candidates = query.Limit >= 0
                    ? candidates.Take(query.Limit).ToList()
                    : candidates.Skip(candidates.Count + query.Limit).ToList();
            }
            var properties = new List<IReadOnlyDictionary<string, string>>();
            var results = new List<FetchTopicResult>();
            var size = 0L;
            foreach (var topic in candidates)
            {
                // Read once: an update may set another value meanwhile.
                var current = topic.Value;
                var value = query.WithValues && current != null ? new Bytes(current, 0, current.Length) : null;
                size += topic.Path.Length + (value?.Length ?? 0);
                if (size > query.MaximumResultSize)
                {
                    hasMore = true;
                    break;
                }
                var index = 0;
                if (query.WithProperties)
                {
                    index = properties.FindIndex(known => known.Count == topic.Specification.Properties.Count
                        && !known.Except(topic.Specification.Properties).Any());
                    if (index < 0)
                    {
                        properties.Add(topic.Specification.Properties);
                        index = properties.Count - 1;
                    }
                }
                results.Add(new FetchTopicResult(topic.Path, topic.Specification.Type, value, index,
                    query.WithSizes ? new SimpleTopicSizeInfo(current?.Length ?? 0) : (IFetchTopicSizeInfo)new NoTopicSizeInfo()));
            }
            return new FetchQueryResult(properties, results, hasMore);
        }

        private static bool InRange(string path, FetchRange range)
        {
            if (range.From != null)
            {
                var fromStart = PathComparer.Instance.Compare(path, range.From.Path);
                if (fromStart < 0 || (fromStart == 0 && !range.From.IncludesPath))
                {
                    return false;
                }
            }
            if (range.To != null)
            {
                var toEnd = PathComparer.Instance.Compare(path, range.To.Path);
                if (toEnd > 0 || (toEnd == 0 && !range.To.IncludesPath))
                {
                    return false;
                }
            }
            return true;
        }

        private void RegisterTopicViewServices()
        {
            Handle(StandardServices.CREATE_TOPIC_VIEW, (session, request) =>
            {
                var named = (NamedTopicViewSpecification)request;
                if (!Regex.IsMatch(named.Specification, @"^\s*map\s+\S+\s+to\s+\S+(\s.*)?$", RegexOptions.Singleline))
                {
                    return new CreateTopicViewResult(null, new List<IErrorReport>
                    {
                        new ErrorReport("Expected 'map <topic selector> to <path template>'", 1, 1),
                    });
                }
                var view = new TopicView(named.Name, named.Specification, RolesOf(session));
                lock (topicViews)
                {
                    topicViews[named.Name] = view;
                }
                return new CreateTopicViewResult(view, new List<IErrorReport>());
            });
            Handle(StandardServices.LIST_TOPIC_VIEWS, (session, request) =>
            {
                lock (topicViews)
                {
                    return new ListTopicViewsResult(topicViews.Values.OrderBy(view => view.Name).ToList());
                }
            });
            Handle(StandardServices.GET_TOPIC_VIEW, (session, request) =>
            {
                lock (topicViews)
                {
                    return topicViews.TryGetValue((string)request, out var view)
                        ? new GetTopicViewResult(view)
                        : GetTopicViewResult.NO_SUCH_VIEW;
                }
            });
            Handle(StandardServices.REMOVE_TOPIC_VIEW, (session, request) =>
            {
                lock (topicViews)
                {
                    topicViews.Remove((string)request);
                }
                return null;
            });
        }

        /// <summary>A session's missing-topic handler: its path and group, and its conversation.</summary>
        private sealed class MissingTopicHandler
        {
            public ServerSession Session { get; }

            public TopicControlRegistrationParameters Parameters { get; }

            public ConversationId ConversationId { get; }

            public MissingTopicHandler(ServerSession session, TopicControlRegistrationParameters parameters, ConversationId conversationId)
            {
                Session = session;
                Parameters = parameters;
                ConversationId = conversationId;
            }
        }
    }
}
