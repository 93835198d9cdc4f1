/*
 * Pairs a service id with a conversation id and gives the pair value equality. Two headers with
 * the same service id and equal conversation ids, or both null, compare equal and hash alike.
 */
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// Represents the header for a request, response, or event to a
    /// service.
    /// </summary>
    internal sealed class ServiceHeader
    {
        public int ServiceId { get; }

        public ConversationId ConversationId { get; }

        public ServiceHeader(int serviceId, ConversationId cid)
        {
            ServiceId = serviceId;
            ConversationId = cid;
        }

        public override int GetHashCode()
        {
            // A null conversation id contributes 0, which matches Equals treating two null
            // conversation ids as equal.
            return HashCode.Combine(
                ServiceId.GetHashCode(),
                ConversationId?.GetHashCode() ?? 0);
        }

        public override bool Equals(object obj)
        {
            // Both operands are typed object here, so this is a reference check that gives a fast
            // path for the same instance.
            if (this == obj)
            {
                return true;
            }

            if (obj is ServiceHeader value)
            {
                return ServiceId == value?.ServiceId
                    && (ConversationId?.Equals(value.ConversationId)
                        ?? value.ConversationId == null);
            }
            else
            {
                return false;
            }
        }

        public override string ToString()
            => $"service {ServiceId} cid={ConversationId}";
    }
}
