/*
 * Defines topic control registration: a request that carries topic registration parameters plus a
 * conversation id, and a serializer that rebuilds such a request. Both only pass their arguments
 * to generic base classes.
 */
using System.IO;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    internal class TopicControlRegistrationRequest : AbstractControlRegistrationRequest<TopicControlRegistrationParameters>
    {
        public TopicControlRegistrationRequest(TopicControlRegistrationParameters parameters, ConversationId cid)
            : base(parameters, cid)
        {
        }
    }

    internal class TopicControlRegistrationRequestSerializer : AbstractControlRegistrationRequestSerializer<TopicControlRegistrationRequest, TopicControlRegistrationParameters>
    {
        public TopicControlRegistrationRequestSerializer(TopicControlRegistrationParametersSerializer parametersSerializer, Conversation.Conversation.ConversationIdSerializer conversationIdSerializer)
            : base(parametersSerializer, conversationIdSerializer)
        {
        }

        /// <summary>
        /// The stream goes unused. The request is built only from the parameters and conversation
        /// id passed in, so no topic-specific bytes follow them.
        /// </summary>
        protected override TopicControlRegistrationRequest CompleteRead(Stream input, TopicControlRegistrationParameters key, ConversationId cid)
        {
            return new TopicControlRegistrationRequest(key, cid);
        }
    }
}
