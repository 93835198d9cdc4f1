/*
 * Turns a RoutingSubscriptionControlRequest into bytes and back as four fields in a fixed order:
 * the callback conversation id, the request's context conversation id, the session id and the
 * topic path. The two id serialisers are passed in at construction, and Write and ReadUnchecked
 * both use them. The two methods must keep the same field order, or every later field is read from
 * the wrong bytes.
 */
using System.IO;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Subscription
{
    /// <summary>
    /// Serialisation class for <see cref="RoutingSubscriptionControlRequest"/>
    /// </summary>
    internal class RoutingSubscriptionControlRequestSerialiser : AbstractSerialiser<RoutingSubscriptionControlRequest>
    {
        /// <summary>
        /// Used for both conversation ids, the callback id and the context.
        /// </summary>
        private readonly Conversation.Conversation.ConversationIdSerialiser theConversationIdSerialiser;
        private readonly SessionIdSerialiser theSessionIdSerialiser;

        /// <summary>
        /// Create RoutingSubscriptionControlRequestSerialiser.
        /// </summary>
        /// <param name="conversationIdSerialiser">The conversationIdSerialiser<see cref="Conversation.Conversation.ConversationIdSerialiser"/></param>
        /// <param name="sessionIdSerialiser">The sessionIdSerialiser<see cref="SessionIdSerialiser"/></param>
        public RoutingSubscriptionControlRequestSerialiser(Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser, SessionIdSerialiser sessionIdSerialiser)
        {
            theConversationIdSerialiser = conversationIdSerialiser;
            theSessionIdSerialiser = sessionIdSerialiser;
        }

        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, RoutingSubscriptionControlRequest value)
        {
            theConversationIdSerialiser.Write(output, value.CallbackId);
            // The context is written second, straight after the callback id, and ReadUnchecked
            // expects it in that slot.
            theConversationIdSerialiser.Write(output, value.Context);
            theSessionIdSerialiser.Write(output, value.SessionId);
            EncodedDataCodec.WriteString(output, value.TopicPath);
        }

        /// <inheritdoc></inheritdoc>
        protected override RoutingSubscriptionControlRequest ReadUnchecked(Stream input)
        {
            var callbackId = theConversationIdSerialiser.Read(input);
            var cid = theConversationIdSerialiser.Read(input);
            var sessionId = theSessionIdSerialiser.Read(input);
            var topicPath = EncodedDataCodec.ReadString(input);
            // The four-argument constructor takes the context last and hands it to the base class,
            // so the second id read becomes the context, not the callback.
            return new RoutingSubscriptionControlRequest(callbackId, sessionId, topicPath, cid);
        }
    }
}
