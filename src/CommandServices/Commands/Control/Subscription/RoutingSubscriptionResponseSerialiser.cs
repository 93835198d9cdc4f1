/*
 * Writes and reads either kind of routing subscription response as a conversation id followed by a
 * string, and the string itself marks which kind it is.
 */
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Subscription
{
    /// <summary>
    /// Serialiser class for IRoutingSubscriptionResponse.
    /// </summary>
    internal class RoutingSubscriptionResponseSerialiser : AbstractSerialiser<IRoutingSubscriptionResponse>
    {
        private readonly Conversation.Conversation.ConversationIdSerialiser theConversationIdSerialiser;

        /// <summary>
        /// Create a RoutingSubscriptionResponseSerialiser.
        /// </summary>
        /// <param name="idSerialiser">Serialiser for conversation identifiers.</param>
        public RoutingSubscriptionResponseSerialiser(Conversation.Conversation.ConversationIdSerialiser idSerialiser)
        {
            theConversationIdSerialiser = idSerialiser;
        }

        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, IRoutingSubscriptionResponse value)
        {
            theConversationIdSerialiser.Write(output, value.ConversationId);
            // A defer response is written as an empty path, while a route response writes its
            // target, so a route to "a/b" goes out as its id then "a/b".
            EncodedDataCodec.WriteString(output, value.IsRouting ? value.TargetTopicPath : string.Empty);
        }

        /// <inheritdoc></inheritdoc>
        protected override IRoutingSubscriptionResponse ReadUnchecked(Stream input)
        {
            var cid = theConversationIdSerialiser.Read(input);
            var topicPath = EncodedDataCodec.ReadString(input);
            // A null or empty path is read as a defer response and anything else as a route
            // response, so a route response whose target was empty comes back as a defer.
            if (string.IsNullOrEmpty(topicPath))
            {
                return new RoutingSubscriptionDeferResponse(cid);
            }
            return new RoutingSubscriptionRouteResponse(cid, topicPath);
        }
    }
}
