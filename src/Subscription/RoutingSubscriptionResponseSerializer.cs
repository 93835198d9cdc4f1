/*
 * Writes and reads a routing subscription response as a conversation id followed by a string, with
 * an empty string meaning a deferred response.
 */
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialization.Encoding;
using EvteNex.DiffusionCore.Serialization;
using System.IO;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// Routing topic subscription response serializer.
    /// </summary>
    internal sealed class RoutingSubscriptionResponseSerializer : AbstractSerializer<RoutingSubscriptionResponse>
    {
        private readonly ConversationIdSerializer theConversationIdSerializer;

        /// <summary>
        /// Constructor.
        /// <param name="idSerializer">A conversation ID serializer.</param>
        /// </summary>
        public RoutingSubscriptionResponseSerializer(ConversationIdSerializer idSerializer)
        {
            theConversationIdSerializer = idSerializer;
        }

        public override void Write(Stream output, RoutingSubscriptionResponse value)
        {
            theConversationIdSerializer.Write(output, value.ConversationId);
            // A deferred response has a null target path, so it is written as the empty string.
            EncodedDataCodec.WriteString(output, value.IsRouting ? value.TargetTopicPath : string.Empty);
        }

        protected override RoutingSubscriptionResponse ReadUnchecked(Stream input)
        {
            var cid = theConversationIdSerializer.Read(input);
            var path = EncodedDataCodec.ReadString(input);

            // A null or empty path decodes as deferred, so a routing response whose target is the
            // empty string comes back from a round trip as deferred.
            if (string.IsNullOrEmpty(path))
            {
                return RoutingSubscriptionResponse.CreateDeferredResponse(cid);
            }

            return RoutingSubscriptionResponse.CreateRoutingResponse(cid, path);
        }
    }
}
