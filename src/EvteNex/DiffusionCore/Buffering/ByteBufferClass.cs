using System;

namespace EvteNex.DiffusionCore.Buffering
{
	/// <summary>
	/// A buffer of bytes with a position and a limit.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Bytes are written at the position and the buffer is then flipped so that the same bytes can be read from
	/// the start up to the limit. Reads and writes move the position; a read that would pass the limit throws
	/// <see cref="BufferUnderflowException"/> and a write that would pass it throws
	/// <see cref="BufferOverflowException"/>. Multi-byte values are read in big-endian (network) order.
	/// </para>
	/// <para>
	/// The position is an index into <see cref="Bytes"/>, the backing array, so callers may work on the array
	/// directly between <see cref="Position"/> and <see cref="Limit"/>.
	/// </para>
	/// </remarks>
	public class ByteBuffer
	{
		/// <summary>
		/// The backing array.
		/// </summary>
		private byte[] theBytes;

		/// <summary>
		/// The index of the next byte to read or write.
		/// </summary>
		private int thePosition;

		/// <summary>
		/// The index of the first byte that may not be read or written.
		/// </summary>
		private int theLimit;

		/// <summary>
		/// Whether a write that runs past the end of the backing array enlarges it.
		/// </summary>
		private readonly bool theAutoExpand;

		/// <summary>
		/// Constructs an empty buffer ready for writing, with its position at 0 and its limit at the capacity.
		/// </summary>
		/// <param name="capacity">The initial size of the backing array.</param>
		/// <param name="autoExpand">
		/// If <c>true</c>, a write that needs more room than the backing array has while the limit is at the capacity
		/// enlarges the array instead of throwing <see cref="BufferOverflowException"/>.
		/// </param>
		public ByteBuffer(int capacity, bool autoExpand)
		{
			if (capacity < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(capacity));
			}

			theBytes = new byte[capacity];
			theLimit = capacity;
			theAutoExpand = autoExpand;
		}

		/// <summary>
		/// Constructs a buffer holding a copy of the next <paramref name="length"/> bytes of
		/// <paramref name="source"/>, with its position at 0 and its limit at <paramref name="length"/>.
		/// </summary>
		/// <remarks>
		/// The position of <paramref name="source"/> does not move. The copy does not share the array of
		/// <paramref name="source"/>, so it stays valid when <paramref name="source"/> is cleared or compacted.
		/// </remarks>
		/// <param name="source">The buffer to copy from, starting at its position.</param>
		/// <param name="length">The number of bytes to copy.</param>
		/// <exception cref="BufferUnderflowException">
		/// If fewer than <paramref name="length"/> bytes remain in <paramref name="source"/>.
		/// </exception>
		public ByteBuffer(ByteBuffer source, int length)
		{
			if (length < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(length));
			}

			source.CheckRead(length);
			theBytes = new byte[length];
			Buffer.BlockCopy(source.theBytes, source.thePosition, theBytes, 0, length);
			theLimit = length;
		}

		/// <summary>
		/// The backing array. Its content between <see cref="Position"/> and <see cref="Limit"/> is what remains to
		/// be read.
		/// </summary>
		public byte[] Bytes
		{
			get { return theBytes; }
		}

		/// <summary>
		/// The size of the backing array.
		/// </summary>
		public int Capacity
		{
			get { return theBytes.Length; }
		}

		/// <summary>
		/// The index of the next byte to read or write.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">If set below 0 or above <see cref="Limit"/>.</exception>
		public int Position
		{
			get { return thePosition; }
			set
			{
				if (value < 0 || value > theLimit)
				{
					throw new ArgumentOutOfRangeException(nameof(value), value, "Position must be between 0 and the limit " + theLimit + ".");
				}

				thePosition = value;
			}
		}

		/// <summary>
		/// The index of the first byte that may not be read or written.
		/// </summary>
		public int Limit
		{
			get { return theLimit; }
		}

		/// <summary>
		/// The number of bytes between the position and the limit.
		/// </summary>
		public int Remaining
		{
			get { return theLimit - thePosition; }
		}

		/// <summary>
		/// Whether any bytes remain between the position and the limit.
		/// </summary>
		public bool HasRemaining
		{
			get { return thePosition < theLimit; }
		}

		/// <summary>
		/// Makes the bytes written so far readable: the limit is set to the position and the position to 0.
		/// </summary>
		public void Flip()
		{
			theLimit = thePosition;
			thePosition = 0;
		}

		/// <summary>
		/// Makes the whole buffer writable again: the position is set to 0 and the limit to the capacity.
		/// The bytes themselves are not erased.
		/// </summary>
		public void Clear()
		{
			thePosition = 0;
			theLimit = theBytes.Length;
		}

		/// <summary>
		/// Moves the bytes that remain to the start of the buffer and makes the rest writable: the position is set
		/// just after the moved bytes and the limit to the capacity.
		/// </summary>
		public void Compact()
		{
			var remaining = Remaining;
			Buffer.BlockCopy(theBytes, thePosition, theBytes, 0, remaining);
			thePosition = remaining;
			theLimit = theBytes.Length;
		}

		/// <summary>
		/// Moves the position forward without reading.
		/// </summary>
		/// <param name="count">The number of bytes to skip.</param>
		/// <exception cref="BufferUnderflowException">If fewer than <paramref name="count"/> bytes remain.</exception>
		public void Skip(int count)
		{
			CheckRead(count);
			thePosition += count;
		}

		/// <summary>
		/// Reads the byte at the position.
		/// </summary>
		/// <returns>The byte read.</returns>
		/// <exception cref="BufferUnderflowException">If no bytes remain.</exception>
		public byte Get()
		{
			CheckRead(1);
			return theBytes[thePosition++];
		}

		/// <summary>
		/// Reads bytes into an array.
		/// </summary>
		/// <param name="destination">The array to read into.</param>
		/// <param name="offset">The index in <paramref name="destination"/> of the first byte read.</param>
		/// <param name="length">The number of bytes to read.</param>
		/// <exception cref="BufferUnderflowException">If fewer than <paramref name="length"/> bytes remain.</exception>
		public void Get(byte[] destination, int offset, int length)
		{
			CheckRead(length);
			Buffer.BlockCopy(theBytes, thePosition, destination, offset, length);
			thePosition += length;
		}

		/// <summary>
		/// Reads a big-endian 16-bit integer.
		/// </summary>
		/// <returns>The value read.</returns>
		/// <exception cref="BufferUnderflowException">If fewer than 2 bytes remain.</exception>
		public short GetInt16()
		{
			return (short)GetBigEndian(sizeof(short));
		}

		/// <summary>
		/// Reads a big-endian 32-bit integer.
		/// </summary>
		/// <returns>The value read.</returns>
		/// <exception cref="BufferUnderflowException">If fewer than 4 bytes remain.</exception>
		public int GetInt32()
		{
			return (int)GetBigEndian(sizeof(int));
		}

		/// <summary>
		/// Reads a big-endian 64-bit integer.
		/// </summary>
		/// <returns>The value read.</returns>
		/// <exception cref="BufferUnderflowException">If fewer than 8 bytes remain.</exception>
		public long GetInt64()
		{
			return GetBigEndian(sizeof(long));
		}

		/// <summary>
		/// Writes a byte at the position.
		/// </summary>
		/// <param name="value">The byte to write.</param>
		/// <exception cref="BufferOverflowException">If no room remains before the limit.</exception>
		public void Put(byte value)
		{
			CheckWrite(1);
			theBytes[thePosition++] = value;
		}

		/// <summary>
		/// Writes bytes from an array.
		/// </summary>
		/// <param name="source">The array to write from.</param>
		/// <param name="offset">The index in <paramref name="source"/> of the first byte to write.</param>
		/// <param name="length">The number of bytes to write.</param>
		/// <exception cref="BufferOverflowException">If fewer than <paramref name="length"/> bytes of room remain.</exception>
		public void Put(byte[] source, int offset, int length)
		{
			CheckWrite(length);
			Buffer.BlockCopy(source, offset, theBytes, thePosition, length);
			thePosition += length;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return "ByteBuffer[position=" + thePosition + ", limit=" + theLimit + ", capacity=" + theBytes.Length + "]";
		}

		/// <summary>
		/// Reads <paramref name="size"/> bytes as one big-endian value.
		/// </summary>
		private long GetBigEndian(int size)
		{
			CheckRead(size);
			long result = 0;
			for (var i = 0; i < size; i++)
			{
				result = (result << 8) | theBytes[thePosition++];
			}

			return result;
		}

		/// <summary>
		/// Throws <see cref="BufferUnderflowException"/> unless <paramref name="count"/> bytes remain.
		/// </summary>
		private void CheckRead(int count)
		{
			if (count > Remaining)
			{
				throw new BufferUnderflowException("Cannot read " + count + " bytes: " + Remaining + " remain before the limit.");
			}
		}

		/// <summary>
		/// Makes room for <paramref name="count"/> bytes or throws <see cref="BufferOverflowException"/>.
		/// </summary>
		/// <remarks>
		/// An auto-expanding buffer whose limit is at its capacity grows to at least twice its size. A buffer that
		/// has been flipped for reading (limit below capacity) never grows.
		/// </remarks>
		private void CheckWrite(int count)
		{
			if (count <= Remaining)
			{
				return;
			}

			var required = thePosition + count;
			if (!theAutoExpand || theLimit != theBytes.Length)
			{
				throw new BufferOverflowException("Cannot write " + count + " bytes: " + Remaining + " remain before the limit.");
			}

			var enlarged = new byte[(int)Math.Min(int.MaxValue, Math.Max(required, 2L * theBytes.Length))];
			Buffer.BlockCopy(theBytes, 0, enlarged, 0, thePosition);
			theBytes = enlarged;
			theLimit = enlarged.Length;
		}
	}
}
