using System;
using System.Collections.Concurrent;
using System.Linq;
using EvteNex.ClientInterface.Collections;

namespace EvteNex.ClientInterface.Connection
{
  /// <summary>
  /// A type of backend for a <see cref="ISession"/> that queues messages for
  /// session recovery.
  /// </summary>
  internal sealed class MessageRecovery<TMessage> : IMessageRecovery<TMessage>
  {
    /// <summary>
    /// The error message used when the requested starting message is outside
    /// the range held by the recovery buffer.
    /// </summary>
    private const string INVALID_START_ERROR_MESSAGE =
        "Unexpected message #{0}. Recovery buffer contains message #{1} to #{2}.";

    /// <summary>
    /// The error message used when the destination cannot hold all the
    /// recovered messages.
    /// </summary>
    private const string INVALID_DESTINATION_SIZE_ERROR_MESSAGE =
        "Destination capacity of {0} is not able to hold {1} messages.";

    /// <summary>
    /// A private buffer to store outbound messages for a future recovery.
    /// </summary>
    private readonly CircularBuffer<TMessage> outboundBuffer;

    /// <summary>
    /// A counter for the current inbound message number.
    /// </summary>
    public int InboundMessageCount { get; internal set; }

    /// <summary>
    /// A private counter for the current outbound message number.
    /// </summary>
    public int OutboundMessageCount { get; internal set; }

    /// <summary>
    /// The value of the sequence number for the oldest outbound message
    /// that is in the buffer. The value of this property will change once
    /// the first message is evicted from <see cref="outboundBuffer"/>.
    /// Once a message has been sent with a sequence number it *can* be
    /// removed however it is never sent.
    /// </summary>
    public int OutboundMessageStart { get; internal set; }

    /// <summary>
    /// Creates a new instance of <see cref="MessageRecovery{T}"/>.
    /// </summary>
    /// <param name="outboundBufferCapacity">
    /// The capacity of the outbound buffer.
    /// </param>
    public MessageRecovery(int outboundBufferCapacity)
    {
      // The capacity bounds how many sent messages can be replayed after a reconnect.
      outboundBuffer = new CircularBuffer<TMessage>(outboundBufferCapacity);
    }

    /// <summary>
    /// Adds a new message to the <see cref="MessageRecovery{T}"/> and 
    /// increments the outbound count. If the buffer is full then the
    /// oldest message will be evicted and the message number for the recovery
    /// will be misaligned.
    /// </summary>
    /// <param name="message">The message to add.</param>
    public void AddOutboundMessage(TMessage message)
    {
      // The message is stored before the count is incremented, so when the buffer is full the
      // oldest message is evicted first.
      outboundBuffer.Push(message);
      ++OutboundMessageCount;

      // With capacity 3, after the 4th message the count is 4 and the start becomes 1: message 0
      // is gone and the buffer holds messages 1 to 3.
      if (OutboundMessageCount > outboundBuffer.Capacity)
      {
        // Once we have overflowed in the buffer the first message number will be
        // augmented
        ++OutboundMessageStart;
      }
    }

    /// <summary>
    /// Increments the inbound message count.
    /// </summary>
    public void IncrementInboundMessageCount()
    {
      ++InboundMessageCount;
    }

    /// <summary>
    /// Resets the session recovery.
    /// </summary>
    public void Reset()
    {
      InboundMessageCount = 0;
      OutboundMessageCount = 0;
      OutboundMessageStart = 0;
      outboundBuffer.Clear();
    }

    /// <summary>
    /// Copies messages from the outbound recovery buffer to the passed in
    /// <paramref name="destination"/>.
    ///
    /// This method copies messages that have been sent *after*
    /// the message sequence number <paramref name="startingMessage" />.
    /// This means that the first message copied to the
    /// <paramref name="destination"/> is the message after the
    /// one indicated by <paramref name="startingMessage"/>.
    /// </summary>
    /// <param name="destination">
    /// The concurrent queue to copy the messages to.
    /// </param>
    /// <param name="startingMessage">
    /// The first message number to copy to the <paramref name="destination"/>
    /// </param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <paramref name="startingMessage"/> was greater than or less than the range
    /// of messages in the recovery buffer.
    /// </exception>
    /// <exception cref="ArgumentException">
    /// The destination capacity indicated by
    /// <see cref="BlockingCollection{TMessage}.BoundedCapacity"/> was
    /// not large enough to hold all the messages recovered.
    /// </exception>
    public void CopyOutboundMessagesTo(BlockingCollection<TMessage> destination, int startingMessage)
    {
      // This method MUST only be called when the outbound channel is inactive

      if (startingMessage == OutboundMessageCount)
      {
        // Nothing to copy to destination
        return;
      }

      // A starting number below the start asks for messages already evicted; one above the count
      // asks for messages never sent.
      if (startingMessage > OutboundMessageCount || startingMessage < OutboundMessageStart)
      {
        // There was an error in requesting a recovery if we get to this point
        throw new ArgumentOutOfRangeException(
            nameof(startingMessage),
            string.Format(
              INVALID_START_ERROR_MESSAGE,
              startingMessage,
              OutboundMessageStart,
              OutboundMessageCount));
      }

      // This is the offset into the buffer: with a start of 1 and a starting message of 2, the
      // offset is 1 and the buffer skips its oldest entry.
      int bufferStart = startingMessage - OutboundMessageStart;

      // An unbounded BlockingCollection reports BoundedCapacity as -1, so it is not limited by
      // this check.
      if (destination.BoundedCapacity != -1 &&
          destination.BoundedCapacity < outboundBuffer.Count - bufferStart)
      {
        throw new ArgumentException(
            string.Format(
                INVALID_DESTINATION_SIZE_ERROR_MESSAGE,
                destination.BoundedCapacity,
                outboundBuffer.Count - bufferStart),
            nameof(destination));
      }

      foreach (var message in outboundBuffer.Skip(
          startingMessage - OutboundMessageStart))
      {
        // Add blocks when the destination is full; the capacity check above keeps an empty
        // destination from reaching that point.
        destination.Add(message);
      }
    }
  }
}
