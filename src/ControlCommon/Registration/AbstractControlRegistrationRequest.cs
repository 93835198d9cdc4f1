/*
 * Pairs the parameters of a control registration with the conversation they belong to, and gives
 * that pair value semantics. Both values are required at construction. Equality and hashing depend
 * on both, so two separately created requests with equal parameters and equal conversation ids
 * compare equal.
 */
using System;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    internal abstract class AbstractControlRegistrationRequest<TK> : IControlRegistrationRequest<TK> where TK : ControlRegistrationParameters
    {
        public TK Parameters { get; private set; }

        public ConversationId ConversationId { get; private set; }

        protected AbstractControlRegistrationRequest(TK parameters, ConversationId cid)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            Parameters = parameters;
            ConversationId = cid ?? throw new ArgumentNullException("cid");
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                ConversationId.GetHashCode(),
                Parameters.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // Any request with the same parameter type passes this check. Requests of different
            // subclasses are therefore equal when their conversation ids and parameters are equal.
            if (!(obj is AbstractControlRegistrationRequest<TK> other))
            {
                return false;
            }

            return ConversationId.Equals(other.ConversationId) &&
                Parameters.Equals(other.Parameters);
        }

        public override string ToString()
        {
            return string.Format("{{ ConversationId={0}, Parameters={1} }}", ConversationId, Parameters);
        }
    }
}
