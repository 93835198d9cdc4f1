/*
 * A concrete registration request that carries plain control registration parameters. Validation,
 * equality and formatting all come from the generic base class.
 */
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    class ControlRegistrationRequestImpl : AbstractControlRegistrationRequest<ControlRegistrationParameters>
    {
        public ControlRegistrationRequestImpl(ControlRegistrationParameters parameters, ConversationId cid) : base(parameters, cid)
        {
        }
    }
}
