/*
 * Passes topic updates, subscriptions and unsubscriptions to every topic stream that the registry
 * selects for the topic path. Each event is wrapped as an action and run against the selected
 * streams one by one. An exception from one stream is logged and does not stop delivery to the
 * rest.
 */
using System;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    internal class
        TopicEventDispatcher : ITopicRoutingUpdateListener, ITopicRoutingSubscriptionListener
    {
        private readonly Internal.Registry<ITopicStream> theTopicStreams;

        public TopicEventDispatcher(Internal.Registry<ITopicStream> theTopicStreams)
        {
            this.theTopicStreams = theTopicStreams;
        }

        public void OnUpdateReceived(string topicPath, IContent content, IUpdateContext context)
        {
            OnEvent(topicPath, s => { s.OnTopicUpdate(topicPath, content, context); });
        }

        public void OnSubscription(string topicPath, Client.Topics.ITopicDetails details)
        {
            OnEvent(topicPath, s => { s.OnSubscription(topicPath, details); });
        }

        public void OnUnsubscription(string topicPath, TopicUnsubscribeReason reason)
        {
            OnEvent(topicPath, s => { s.OnUnsubscription(topicPath, reason); });
        }

        private void OnEvent(string topicPath, Action<ITopicStream> notifyStream)
        {
            // If the registry selects no stream for the path, the loop does nothing and the event
            // goes nowhere.
            foreach (ITopicStream s in theTopicStreams.GetElementsToNotify(topicPath))
            {
                try
                {
                    notifyStream(s);
                }
                catch (Exception e)
                {
                    // Catching per stream keeps one failing stream from blocking later streams or
                    // passing the exception to the caller.
                    LOG.Error(e, "Exception caught in stream: {0} ", e.Message);
                }
            }
        }

        #region Fields

        private static readonly NLog.Logger LOG = NLog.LogManager.GetCurrentClassLogger();
        #endregion
    }
}
