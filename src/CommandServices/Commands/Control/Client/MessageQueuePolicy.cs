/*
 * Represents the queue policy as one of two shared instances, conflated or not, which Conflated
 * and Unconstrained hand out. The private constructor stops any other instance being made outside
 * the class. Equality and hashing depend on IsConflated alone.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Holds the message queue policy values.
    /// </summary>
    internal class MessageQueuePolicy : IMessageQueuePolicy
    {
        /// <summary>
        /// Gets whether conflation is enabled.
        /// </summary>
        public bool IsConflated { get; private set; }

        private MessageQueuePolicy(bool conflated)
        {
            IsConflated = conflated;
        }

        /// <summary>
        /// Every call to Unconstrained returns this one instance, whose IsConflated is false.
        /// </summary>
        private static readonly IMessageQueuePolicy UNCONFLATED = new MessageQueuePolicy(false);
        public static IMessageQueuePolicy Unconstrained()
        {
            return UNCONFLATED;
        }

        private static readonly IMessageQueuePolicy CONFLATED = new MessageQueuePolicy(true);
        public static IMessageQueuePolicy Conflated()
        {
            return CONFLATED;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // Equality is by value, so two policies with the same flag are equal even when they
            // are different objects.
            return obj is MessageQueuePolicy other && IsConflated == other.IsConflated;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(IsConflated.GetHashCode());
        }

        public override string ToString()
        {
            return $"{GetType().Name} [Conflated: {IsConflated}]";
        }
    }
}
