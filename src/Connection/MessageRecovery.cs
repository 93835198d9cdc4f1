/*
 * Keeps a bounded window of sent messages together with running counts of sent and received
 * messages, so that the held messages can be queued again from a chosen sequence number.
 * OutboundMessageCount is the number the next sent message will get, and OutboundMessageStart is
 * the number of the oldest one still held. Both change together under syncRoot in
 * AddOutboundMessage and Reset, and CopyOutboundMessagesTo reads them under the same lock.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using EvteNex.ClientInterface.Collections;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    ///     A message buffer specialized for saving outgoing and counting incoming messages.
    /// </summary>
    sealed class MessageRecovery<TMessage> : IMessageRecovery<TMessage>
    {
        private const string INVALID_START_ERROR_MESSAGE = "Unexpected message #{0}. Recovery buffer contains message #{1} to #{2}.";
        private const string INVALID_DESTINATION_SIZE_ERROR_MESSAGE = "Destination capacity of {0} is not able to hold {1} messages.";

        static readonly NLog.Logger LOG = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        ///     Buffer of contiguous messages of size of 0 to the outbound buffer capacity.
        /// </summary>
        readonly CircularBuffer<TMessage> outboundBuffer;

        readonly object syncRoot = new object();

        public int InboundMessageCount { get; internal set; }
        public int OutboundMessageCount { get; internal set; }
        public int OutboundMessageStart { get; internal set; }

        internal void SetMessageStart(int start)
        {
            OutboundMessageStart = start;
        }

        public MessageRecovery(int outboundBufferCapacity)
        {
            this.outboundBuffer = new CircularBuffer<TMessage>(outboundBufferCapacity);
        }

        /// <summary>
        ///     Record the sending of a new outgoing message.
        /// </summary>
        /// <param name="message">The message to store</param>
        public void AddOutboundMessage(TMessage message)
        {
            lock (syncRoot)
            {
                outboundBuffer.Push(message);
                OutboundMessageCount += 1;
                if (OutboundMessageCount > outboundBuffer.Capacity)
                {
                    // Start moves on by one for every add beyond capacity. With capacity 3, after
                    // five adds Count is 5 and Start is 2, so messages 2 to 4 are the ones that
                    // can be resent.
                    ++OutboundMessageStart;
                }
            }

            // Start can only overtake Count when it is set through SetMessageStart or the internal
            // setter, and that case is logged rather than thrown.
            if (OutboundMessageStart > OutboundMessageCount)
            {
                LOG.Warn("OutboundMessageStart is greater than OutboundMessageCount");
            }
        }

        /// <summary>
        ///     Record the receipt of a new incoming message.
        /// </summary>
        public void IncrementInboundMessageCount()
        {
            ++InboundMessageCount;
        }

        /// <summary>
        ///     Reset on ALL messages.
        /// </summary>
        public void Reset()
        {
            lock (syncRoot)
            {
                InboundMessageCount = 0;
                OutboundMessageCount = 0;
                OutboundMessageStart = 0;
                outboundBuffer.Clear();
            }
        }

        public void CopyOutboundMessagesTo(BlockingCollection<TMessage> destination, int startingMessage)
        {
            lock (syncRoot)
            {
                // A start equal to Count has no newer message behind it, so nothing is added and
                // the range check is skipped.
                if (startingMessage == OutboundMessageCount)
                {
                    return;
                }
                if (startingMessage > OutboundMessageCount || startingMessage < OutboundMessageStart)
                {
                    throw new ArgumentOutOfRangeException(nameof(startingMessage), string.Format(INVALID_START_ERROR_MESSAGE, startingMessage, OutboundMessageStart, OutboundMessageCount));
                }

                // This is the offset into the buffer: with Start 2, Count 5 and startingMessage 3,
                // the first held message is skipped and the remaining two are added.
                int start = startingMessage - OutboundMessageStart;

                // BoundedCapacity is -1 for an unbounded collection. The test compares against the
                // total capacity, not the room left, so Add can still block on a collection that
                // is partly full.
                if (destination.BoundedCapacity != -1 && destination.BoundedCapacity < outboundBuffer.Count - start)
                {
                    throw new ArgumentException(string.Format(INVALID_DESTINATION_SIZE_ERROR_MESSAGE, destination.BoundedCapacity, outboundBuffer.Count - start), nameof(destination));
                }

                foreach (var message in outboundBuffer.Skip(startingMessage - OutboundMessageStart))
                {
                    destination.Add(message);
                }
            }
        }
    }
}
