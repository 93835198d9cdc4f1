namespace EvteNex.ClientInterface.Client.Internal.Services
{
    using Routing;
    using EvteNex.ClientInterface.Services;
    using TopicDetails.Details.Info;
    using V4StackClient.Session;

    /// <summary>
    /// Service for requests about topic details.
    /// </summary>
    internal class NotifySubscriptionTopicDetailsService : IService
    {
        /// <summary>
        /// The topic routing instance.
        /// </summary>
        private readonly ITopicRouting topicRouting;

        /// <summary>
        /// Initializes an instance of <see cref="NotifySubscriptionTopicDetailsService"/> with a
        /// topic routing instance.
        /// </summary>
        /// <param name="topicRouting">Topic routing instance.</param>
        public NotifySubscriptionTopicDetailsService(ITopicRouting topicRouting)
        {
            this.topicRouting = topicRouting;
        }

        /// <inheritdoc/>
        public void OnRequest(IInternalSession session, object command, IServiceCallback callback)
        {
            var request = (TopicDetailsInfo)command;
            // The server is acknowledged before routing, so a failure inside NotifySubscription
            // cannot stop or change that response.
            callback.Respond(null);
            this.topicRouting.NotifySubscription(request.TopicId, request.Path,
                request.Details.TopicSpecification);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
