/*
 * Stores written messages in a fixed-capacity circular buffer and counts them with two sequence
 * counters, so that the messages after a given sequence can be returned for replay.
 */
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Collections;
using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Messaging;

namespace EvteNex.ClientInterface.Core.Connection.Connectors
{
	internal sealed class RecoveryBuffer
	{
		private readonly CircularBuffer<IMessage> buffer;

		private int start_sequence;
		private int current_sequence;

		public int Sequence => current_sequence;

		public int StartSequence => start_sequence;

		public RecoveryBuffer(int capacity)
		{
			buffer = new CircularBuffer<IMessage>(capacity);
		}

		public void Add(IMessage message)
		{
			buffer.Push(message);
			current_sequence++;
			// Once more than Capacity messages have been added, start_sequence advances with each
			// add: with capacity 3, five adds give current 5 and start 2.
			if (current_sequence > buffer.Capacity)
			{
				start_sequence++;
			}
		}

		public void Clear()
		{
			buffer.Clear();
			current_sequence = 0;
			start_sequence = 0;
		}

		public IEnumerable<IMessage> GetMessages(int sequence)
		{
			if (sequence == current_sequence)
			{
				// No sequence to recover

				return Enumerable.Empty<IMessage>();
			}

			// Valid requests lie between start_sequence and current_sequence. With start 2 and
			// current 5, sequence 3 skips 3 - 2 = 1 buffered message, while sequence 1 is fatal.
			if (sequence > current_sequence || sequence < start_sequence)
			{
				throw new FatalConnectionException(
					"Server sent unexpected recovery sequence [" + sequence +
					", expected between " + start_sequence + " and " +
					current_sequence + "]");
			}
			else
			{
				return buffer.Skip(sequence - start_sequence);
			}
		}
	}
}
