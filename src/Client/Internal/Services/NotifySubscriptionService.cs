using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.CommandServices.Commands;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.TopicDetails.Details.Info;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    /// <summary>
    /// External service to notify sessions of subscriptions to topics.
    /// </summary>
    internal sealed class NotifySubscriptionService : IService
    {
        /// <summary>
        /// Topic routing gets each subscription and unsubscription notification that the server
        /// sends.
        /// </summary>
        private readonly ITopicRouting topicRouting;

        /// <summary>
        /// Creates a new notify subscription service.
        /// </summary>
        public NotifySubscriptionService(ITopicRouting topicRouting)
        {
            this.topicRouting = topicRouting;
        }

        /// <see cref="IService.OnRequest(IInternalSession, object, IServiceCallback)"/>
        public void OnRequest(IInternalSession session, object request, IServiceCallback callback)
        {
            //Note: Cast to the TopicSpecificationInfo type will never fail,
            //as the request could only possibly be this type (due to serializer).
            var message = (TopicSpecificationInfo)request;
            // The server is answered before routing runs, so the server's answer does not wait for
            // routing and does not depend on it succeeding.
            callback.Respond(null);
            topicRouting.NotifySubscription(message.TopicId, message.TopicPath, message.Specification);
        }
    }

    /// <summary>
    /// External service that tells sessions about unsubscriptions from topics.
    /// </summary>
    internal sealed class NotifyUnsubscriptionService : IService
    {
        private readonly ITopicRouting topicRouting;

        /// <summary>
        /// Creates a new notify unsubscription service.
        /// </summary>
        public NotifyUnsubscriptionService(ITopicRouting topicRouting)
        {
            this.topicRouting = topicRouting;
        }

        /// <see cref="IService.OnRequest(IInternalSession, object, IServiceCallback)"/>
        public void OnRequest(IInternalSession session, object command, IServiceCallback callback)
        {
            //Note: Cast to the UnsubscriptionNotification type will never fail,
            //as the command could only possibly be this type (due to serializer).
            var notification = (UnsubscriptionNotification)command;
            // The server is answered first, as in the subscription service, so the answer does not
            // depend on routing.
            callback.Respond(null);
            topicRouting.NotifyUnsubscription(notification.TopicNumber, notification.Reason);
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
