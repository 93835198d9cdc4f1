/*
 * Records that one topic, identified by its number, was unsubscribed and why. Equality, hashing
 * and the text form all use both the topic number and the reason.
 */
using System.Text;
using EvteNex.ClientInterface.Client.Features;

namespace EvteNex.ClientInterface.CommandServices.Commands
{
    internal sealed class UnsubscriptionNotification
    {
        public int TopicNumber { get; private set; }
        public TopicUnsubscribeReason Reason { get; private set; }

        public UnsubscriptionNotification(int topicNumber, TopicUnsubscribeReason reason)
        {
            TopicNumber = topicNumber;
            Reason = reason;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(TopicNumber.GetHashCode(), Reason.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            var asOther = obj as UnsubscriptionNotification;

            // Both the number and the reason must match; a null or differently typed argument
            // gives false.
            return asOther != null &&
                TopicNumber == asOther.TopicNumber &&
                Reason.Equals(asOther.Reason);
        }

        public override string ToString()
        {
            // The class is sealed, so the name part is always UnsubscriptionNotification. Topic 42
            // gives "UnsubscriptionNotification : 42 " followed by the reason's text.
            return new StringBuilder()
                .AppendFormat("{0} : {1} {2}", GetType().Name, TopicNumber, Reason)
                .ToString();
        }
    }
}
