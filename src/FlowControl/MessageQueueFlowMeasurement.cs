/*
 * Measures flow pressure from how full a blocking message queue is. Each call passes the queue's
 * current count and its bounded capacity to the given IPressureCalculator, so the pressure follows
 * the live queue rather than a snapshot.
 */
using EvteNex.ClientInterface.Messaging;
using System.Collections.Concurrent;

namespace EvteNex.ClientInterface.FlowControl
{
    /// <summary>
    /// A FlowMeasurement based on a message queue.
    /// </summary>
    internal sealed class MessageQueueFlowMeasurement : IFlowMeasurement
    {
        public BlockingCollection<IMessage> MessageQueue { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageQueueFlowMeasurement"/> class.
        /// </summary>
        /// <param name="messageQueue">The message queue to measure.</param>
        public MessageQueueFlowMeasurement(BlockingCollection<IMessage> messageQueue)
        {
            MessageQueue = messageQueue;
        }

        /// <inheritdoc/>
        public double ToPressure(IPressureCalculator calculator)
        {
            // Count is read at call time. For example, 75 queued of 100 with the default
            // QuadraticBackOffCalculator gives x = 0.75, so y = ((0.75 - 0.5) / 0.5)² = 0.25. An
            // unbounded queue reports a capacity of -1, which QuadraticBackOffCalculator rejects
            // with ArgumentException.
            return calculator.ToPressure(MessageQueue.Count, MessageQueue.BoundedCapacity);
        }

        public int GetMaximum()
        {
            return MessageQueue.BoundedCapacity;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Equals and GetHashCode both defer to the wrapped queue, so two measurements that are
            // equal always hash alike.
            return MessageQueue.GetHashCode();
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

            var other = (MessageQueueFlowMeasurement)obj;
            return MessageQueue.Equals(other.MessageQueue);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("{0}[{1}]", "MessageQueueFlowMeasurement", MessageQueue);
        }
    }
}
