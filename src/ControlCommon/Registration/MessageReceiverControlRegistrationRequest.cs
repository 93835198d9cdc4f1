/*
 * A registration request whose parameters also carry a topic path and property keys. Construction
 * checks and equality come from the generic base.
 */
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    class MessageReceiverControlRegistrationRequest : AbstractControlRegistrationRequest<MessageReceiverControlRegistrationParameters>
    {
        public MessageReceiverControlRegistrationRequest(MessageReceiverControlRegistrationParameters parameters, ConversationId cid) : base(parameters, cid)
        {
        }
    }
}
