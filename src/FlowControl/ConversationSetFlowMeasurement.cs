using EvteNex.ClientInterface.Conversation;
using System.Threading;

namespace EvteNex.ClientInterface.FlowControl
{
    /// <summary>
    /// A FlowMeasurement based on a conversation set.
    /// </summary>
    ///
    /// <remarks>
    /// This may be instantiated with a null conversation set, but it must be set with
    /// SetConversationSetToMeasure before use.
    /// </remarks>
    internal sealed class ConversationSetFlowMeasurement : IFlowMeasurement
    {
        /// <summary>
        /// Thread-local to be set to surpress flow control for the given thread.
        /// </summary>
        private static readonly ThreadLocal<bool> SUPPRESSED_THREAD_LOCAL = new ThreadLocal<bool>(() => { return false; });

        public int MaximumSize { get; private set; }
        public IConversationSet Conversations { get; private set; }

        /// <summary>
        /// Suppress flow control for the calling thread.
        /// </summary>
        internal static void DisableForThread()
        {
            SUPPRESSED_THREAD_LOCAL.Value = true;
        }

        /// <summary>
        /// Re-enable flow control for the calling thread.
        /// </summary>
        internal static void EnableForThread()
        {
            SUPPRESSED_THREAD_LOCAL.Value = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConversationSetFlowMeasurement"/> class.
        /// </summary>
        /// <param name="conversations">The conversation set to measure.</param>
        /// <param name="maximumSize">The maximum number of conversations.</param>
        public ConversationSetFlowMeasurement(IConversationSet conversations, int maximumSize)
        {
            Conversations = conversations;
            MaximumSize = maximumSize;
        }

        /// <summary>
        /// This must be called before ToPressure when the set was constructed as null.
        /// </summary>
        public void SetConversationSetToMeasure(IConversationSet conversations)
        {
            Conversations = conversations;
        }

        /// <inheritdoc/>
        public double ToPressure(IPressureCalculator calculator)
        {
            // A suppressed thread always sees zero pressure, so it is never slowed down.
            if (!(SUPPRESSED_THREAD_LOCAL.Value))
            {
                return calculator.ToPressure(Conversations.Size, MaximumSize);
            }
            else
            {
                return 0;
            }
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            if (GetType() != obj.GetType())
            {
                return false;
            }

            var other = (ConversationSetFlowMeasurement)obj;
            return
              ReferenceEquals(Conversations, other.Conversations) && MaximumSize == other.MaximumSize;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return HashCode.Combine(Conversations.GetHashCode(), MaximumSize.GetHashCode());
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("{0}, size={1}, max={2}", Conversations, Conversations.Size, MaximumSize);
        }

        public int GetMaximum()
        {
            return MaximumSize;
        }
    }
}
