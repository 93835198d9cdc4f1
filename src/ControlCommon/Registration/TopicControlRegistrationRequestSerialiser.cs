/*
 * Serialises topic control registration requests as topic registration parameters followed by a
 * conversation id, using the generic request layout.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using System.IO;

    class TopicControlRegistrationRequestSerialiser : AbstractControlRegistrationRequestSerialiser<TopicControlRegistrationRequest, TopicControlRegistrationParameters>
    {
        public TopicControlRegistrationRequestSerialiser(
            TopicControlRegistrationParametersSerialiser parametersSerialiser,
            Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser) 
            : base(
                keySerialiser: parametersSerialiser,
                idSerialiser: conversationIdSerialiser)
        {
        }

        /// <summary>
        /// Builds the request from the parameters and id already read, passing them by position;
        /// nothing more is read.
        /// </summary>
        protected override TopicControlRegistrationRequest CompleteRead(
            Stream input,
            TopicControlRegistrationParameters key,
            Conversation.ConversationId cid)
        {
            return new TopicControlRegistrationRequest(
                key,
                cid);
        }
    }
}
