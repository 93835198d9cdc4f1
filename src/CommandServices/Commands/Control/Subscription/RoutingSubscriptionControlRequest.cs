using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Subscription
{
    /// <summary>
    /// A control request for routing requests from the Server.
    /// </summary>
    internal class RoutingSubscriptionControlRequest : AbstractContextInjectable
    {
        /// <summary>
        /// Gets the session identifier for the Session containing the subscribing Client.
        /// </summary>
        /// <value>The session identifier.</value>
        public ISessionId SessionId { get; private set; }

        /// <summary>
        /// Gets the topic path of the routing topic being subscribed to.
        /// </summary>
        /// <value>The topic path.</value>
        public string TopicPath { get; private set; }

        /// <summary>
        /// Gets the conversation id representing the SubscribeCallback on the Server.
        /// </summary>
        /// <value>The callback conversation identifier.</value>
        public ConversationId CallbackId { get; private set; }

        /// <summary>
        /// Creates a RoutingSubscriptionControlRequest.
        /// </summary>
        /// <param name="cid">The client identifier.</param>
        /// <param name="sessionId">The session identifier.</param>
        /// <param name="topicPath">The topic path.</param>
        public RoutingSubscriptionControlRequest(ConversationId cid, ISessionId sessionId, string topicPath) : this(cid, sessionId, topicPath, null)
        {
        }

        /// <summary>
        /// Creates a RoutingSubscriptionControlRequest.
        /// </summary>
        /// <param name="callbackId">The subscribe callabck id.</param>
        /// <param name="cid">The client identifier.</param>
        /// <param name="sessionId">The session identifier.</param>
        /// <param name="topicPath">The topic path.</param>
        public RoutingSubscriptionControlRequest(ConversationId callbackId, ISessionId sessionId, string topicPath, ConversationId cid) : base(cid)
        {
            // No argument is checked here; Equals dereferences CallbackId, SessionId and
            // TopicPath, so they are expected to be non-null.
            CallbackId = callbackId;
            SessionId = sessionId;
            TopicPath = topicPath;
        }

        /// <summary>
        /// Returns a deferred response.
        /// </summary>
        /// <returns>A response intending for the Server to forward the request to any other interested engine.</returns>
        public IRoutingSubscriptionResponse CreateDeferredResponse()
        {
            // A deferred response carries only the callback id, so the server can match it to the
            // original request.
            return new RoutingSubscriptionDeferResponse(CallbackId);
        }

        /// <summary>
        /// Creates a routing response.
        /// </summary>
        /// <param name="targetPath">The target topic path the topic should be routed to.</param>
        /// <returns>A response intending for the server to recognise the subscription as being routed to another topic.</returns>
        public IRoutingSubscriptionResponse CreateRoutingResponse(string targetPath)
        {
            // The route response pairs the callback id with the chosen target path.
            return new RoutingSubscriptionRouteResponse(CallbackId, targetPath);
        }

        /// <inheritdoc></inheritdoc>
        public override int GetHashCode()
        {
            // The base hash takes in the injected context, which the base Equals presumably
            // compares as well.
            return HashCode.Calculate<object>(base.GetHashCode(), CallbackId, SessionId, TopicPath);
        }

        /// <inheritdoc></inheritdoc>
        public override bool Equals(object obj)
        {
            // The base comparison runs first so requests from different contexts never compare
            // equal.
            if (!base.Equals(obj))
            {
                return false;
            }

            if (!(obj is RoutingSubscriptionControlRequest other))
            {
                return false;
            }

            // All three fields must match in addition to the base state.
            return CallbackId.Equals(other.CallbackId) && SessionId.Equals(other.SessionId) && TopicPath.Equals(other.TopicPath);
        }

        /// <inheritdoc></inheritdoc>
        [System.ComponentModel.Localizable(false)]
        public override string ToString()
        {
            // GetContextUnchecked is used so that printing never fails when no context has been
            // set.
            return $"{GetType().Name}[{SessionId}, {CallbackId}, {TopicPath}, {GetContextUnchecked()}]";
        }
    }
}
