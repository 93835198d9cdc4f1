using System.Threading;

namespace EvteNex.ClientInterface.Conversation
{
    /// <summary>
    /// Generates a sequence of conversation identifiers. 
    /// </summary>
    internal sealed class ConversationIdGenerator
    {
        private long currentId;

        /// <summary>
        /// Accesses the current ID, which is the ID of the most recently created conversation.
        /// </summary>
        public long CurrentId
        {
            get { return currentId; }
        }

        /// <summary>
        /// Creates a new instance of this class with a custom initial value.
        /// </summary>
        /// <param name="initialValue">The value from which this generator should start 
        /// counting the identifiers of new conversations.</param>
        public ConversationIdGenerator(long initialValue = 0)
        {
            currentId = initialValue;
        }

        /// <summary>
        /// Atomically creates a new subsequent conversation identifier. Thread-safe.
        /// </summary>
        /// <exception cref="ConversationIdsExhaustedException">If the supply of IDs has been exhausted.</exception>
        public ConversationId Create()
        {
            // Increment-then-read is atomic, so concurrent callers never share an id. Once the
            // count passes long.MaxValue it wraps negative, and that is treated as exhaustion.
            long result = Interlocked.Increment(ref currentId);
            // After wrapping, every later call also sees a negative value and throws, so no id is
            // ever handed out twice.
            if (result < 0)
            {
                throw new ConversationIdsExhaustedException();
            }
            return new ConversationId(result);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // check if exact same class
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            ConversationIdGenerator other = (ConversationIdGenerator)obj;
            // Equality compares only the current counter value, which can change at any moment
            // under concurrent Create calls.
            return CurrentId == other.CurrentId;
        }

        public override int GetHashCode()
        {
            return CurrentId.GetHashCode();
        }
    }
}
