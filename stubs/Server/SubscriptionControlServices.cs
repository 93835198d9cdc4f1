// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its subscription control: a session subscribes or unsubscribes
// another session, known by its id or chosen by a session filter (SessionFilter.cs), in one selection
// scope or (unsubscribing) in all of them, and reads back another session's selectors by scope. The
// topic tree (TopicTree.cs) keeps the selections and sends the sessions what follows; a topic taken
// away by another session is unsubscribed with the reason CONTROL.
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Common;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Subscription;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        partial void RegisterSubscriptionControlServices()
        {
            Handle(StandardServices.SUBSCRIBE_CONTROL, (session, request) =>
            {
                var subscription = (SubscriptionRequest)request;
                TopicTree.Subscribe(SessionById(subscription.SessionId), subscription.TopicSelector, subscription.Scope);
                return null;
            });
            Handle(StandardServices.UNSUBSCRIBE_CONTROL, (session, request) =>
            {
                var subscription = (SubscriptionRequest)request;
                TopicTree.Unsubscribe(SessionById(subscription.SessionId), subscription.TopicSelector,
                    subscription.Scope, TopicUnsubscribeReason.CONTROL);
                return null;
            });
            Handle(StandardServices.UNSUBSCRIBE_ALL_CONTROL, (session, request) =>
            {
                var unsubscription = (UnsubscribeAllControlRequest)request;
                TopicTree.Unsubscribe(SessionById(unsubscription.SessionId), unsubscription.TopicSelector,
                    null, TopicUnsubscribeReason.CONTROL);
                return null;
            });
            Handle(StandardServices.FILTER_SUBSCRIBE, (session, request) =>
            {
                var subscription = (ClientFilterSubscribeRequest)request;
                var targets = SelectSessions(subscription.SessionFilter, out var errors);
                targets.ForEach(target => TopicTree.Subscribe(target, subscription.TopicSelector, subscription.Scope));
                return errors.Count == 0 ? new ClientFilterSubscribeResult(targets.Count) : new ClientFilterSubscribeResult(errors);
            });
            Handle(StandardServices.FILTER_UNSUBSCRIBE, (session, request) =>
            {
                var unsubscription = (ClientFilterUnsubscribeRequest)request;
                var targets = SelectSessions(unsubscription.SessionFilter, out var errors);
                targets.ForEach(target =>
                    TopicTree.Unsubscribe(target, unsubscription.TopicSelector, unsubscription.Scope, TopicUnsubscribeReason.CONTROL));
                return errors.Count == 0 ? new ClientFilterUnsubscribeResult(targets.Count) : new ClientFilterUnsubscribeResult(errors);
            });
            Handle(StandardServices.UNSUBSCRIBE_ALL_BY_FILTER, (session, request) =>
            {
                var unsubscription = (UnsubscribeAllByFilterRequest)request;
                var targets = SelectSessions(unsubscription.SessionFilter, out var errors);
                targets.ForEach(target =>
                    TopicTree.Unsubscribe(target, unsubscription.SelectorExpression, null, TopicUnsubscribeReason.CONTROL));
                return errors.Count == 0 ? new CountOrParserErrors(targets.Count) : new CountOrParserErrors(errors);
            });
            Handle(StandardServices.GET_SELECTORS, (session, request) =>
                new GetSelectorsResult(TopicTree.SelectorsOf(SessionById(((GetSelectorsRequest)request).SessionId))));
        }
    }

    internal sealed partial class TopicTree
    {
        /// <summary>
        /// A session's selectors by selection scope, each scope's in the order they were last given;
        /// empty for a session that has never subscribed.
        /// </summary>
        public Dictionary<string, List<StringTopicSelection>> SelectorsOf(ServerSession session)
        {
            lock (Gate)
            {
                if (!sessions.TryGetValue(session, out var state))
                {
                    return new Dictionary<string, List<StringTopicSelection>>();
                }
                return state.Scopes.ToDictionary(
                    scope => scope.Key,
                    scope => scope.Value.Entries
                        .Select(entry => new StringTopicSelection(entry.Selector.Expression,
                            entry.Selected ? TopicSelectionType.SELECT : TopicSelectionType.DESELECT))
                        .ToList());
            }
        }
    }
}
