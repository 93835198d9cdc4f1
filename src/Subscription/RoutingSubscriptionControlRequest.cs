/*
 * Holds a routing topic subscription request made of the subscribing session, the requested topic
 * path, a callback tracking id and the conversation to answer on, and converts it to and from a
 * stream. Deferred and routing responses are both built from the callback id, not the conversation
 * id. The serializer writes callback id, conversation id, session id and path in that order, and
 * reading must follow the same order.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// Internal class for subscription control requests handled locally.
    /// </summary>
    internal sealed class RoutingSubscriptionControlRequest
    {
        /// <summary>Session ID of the subscribing client.</summary>
        public IInternalSessionId SessionId { get; }

        /// <summary>Topic path of the topic being subscribed to.</summary>
        public string TopicPath { get; }

        /// <summary>Call-back tracking ID.</summary>
        public ConversationId CallbackId { get; }

        /// <summary>Conversation to respond on.</summary>
        public ConversationId ConversationId { get; }

        /// <summary>
        /// Constructor
        /// <param name="callbackId">tracking ID for the callback.</param>
        /// <param name="sessionId">Session id of the subscribing client.</param>
        /// <param name="topicPath">Path of the topic.</param>
        /// <param name="cid">conversation id</param>
        /// </summary>
        public RoutingSubscriptionControlRequest(ConversationId callbackId, IInternalSessionId sessionId,
            string topicPath, ConversationId cid)
        {
            // Each of the four values throws when null, so Equals, GetHashCode, ToString and the
            // serializer can use them without null checks.
            CallbackId = callbackId ?? throw new ArgumentNullException(nameof(callbackId));
            SessionId = sessionId ?? throw new ArgumentNullException(nameof(sessionId));
            TopicPath = topicPath ?? throw new ArgumentNullException(nameof(topicPath));
            ConversationId = cid ?? throw new ArgumentNullException(nameof(cid));
        }

        /// <summary>
        /// Create a deferred response.
        /// </summary>
        /// <returns>The response.</returns>
        public RoutingSubscriptionResponse CreateDeferredResponse()
        {
            // The response is keyed by CallbackId, so the response's ConversationId property ends
            // up holding this request's callback tracking id.
            return RoutingSubscriptionResponse.CreateDeferredResponse(CallbackId);
        }

        /// <summary>
        /// Create a routing response.
        /// </summary>
        /// <param name="targetPath">The target topic path.</param>
        /// <returns>The response.</returns>
        public RoutingSubscriptionResponse CreateRoutingResponse(string targetPath)
        {
            // A null targetPath makes the factory throw ArgumentNullException, which keeps a
            // routing response distinct from a deferred one, since only the deferred one has no
            // path.
            return RoutingSubscriptionResponse.CreateRoutingResponse(CallbackId, targetPath);
        }

        public override int GetHashCode()
        {
            // Hashes the same four fields that Equals compares, so equal requests produce equal
            // hashes.
            return HashCode.Combine(ConversationId.GetHashCode(), CallbackId.GetHashCode(), SessionId.GetHashCode(),
                TopicPath.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // The type pattern also rejects null and other types, and TopicPath is compared by
            // ordinal string equality.
            return obj is RoutingSubscriptionControlRequest other
                && ConversationId.Equals(other.ConversationId)
                && CallbackId.Equals(other.CallbackId)
                && SessionId.Equals(other.SessionId)
                && TopicPath.Equals(other.TopicPath);
        }

        public override string ToString() => $"{GetType().Name}[{SessionId}, {CallbackId}, {TopicPath}, {ConversationId}]";
    }

    /// <summary>
    /// Subscription control request serializer.
    /// </summary>
    internal sealed class RoutingSubscriptionControlRequestSerializer : AbstractSerializer<RoutingSubscriptionControlRequest>
    {
        private readonly ConversationIdSerializer conversationIdSerializer;
        private readonly EvteNex.ClientInterface.Session.SessionIdSerializer sessionIdSerializer;

        /// <summary>
        /// Constructor.
        /// </summary>
        public RoutingSubscriptionControlRequestSerializer(ConversationIdSerializer conversationIdSerializer,
            EvteNex.ClientInterface.Session.SessionIdSerializer sessionIdSerializer)
        {
            this.conversationIdSerializer = conversationIdSerializer;
            this.sessionIdSerializer = sessionIdSerializer;
        }

        /// <summary>
        /// The field order here is the wire format: callback id, conversation id, session id, then
        /// path.
        /// </summary>
        public override void Write(Stream output, RoutingSubscriptionControlRequest value)
        {
            conversationIdSerializer.Write(output, value.CallbackId);
            conversationIdSerializer.Write(output, value.ConversationId);
            sessionIdSerializer.Write(output, value.SessionId);
            EncodedDataCodec.WriteString(output, value.TopicPath);
        }

        /// <summary>
        /// Reads the fields in the order Write emits them.
        /// </summary>
        protected override RoutingSubscriptionControlRequest ReadUnchecked(Stream input)
        {
            var cbid = conversationIdSerializer.Read(input);
            var cid = conversationIdSerializer.Read(input);
            var sid = sessionIdSerializer.Read(input);
            var tp = EncodedDataCodec.ReadString(input);
            // The constructor takes the callback id first and the conversation id last, so cid
            // goes in the last position. A null value read from the stream would make the
            // constructor throw.
            return new RoutingSubscriptionControlRequest(cbid, sid, tp, cid);
        }
    }
}
