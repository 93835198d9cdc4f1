using System;
using System.Collections;
using System.Collections.Generic;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.Collections
{
    /// <summary>
    /// Implementation of a circular buffer with a FIFO queue.
    /// </summary>
    /// <typeparam name="TValue">The element type.</typeparam>
    public sealed class CircularBuffer<TValue> : IReadOnlyCollection<TValue>, ICollection
    {
        /// <summary>
        /// Lazy synchronization root.
        /// </summary>
        private readonly Lazy<object> syncRoot = new Lazy<object>(() => new object());

        /// <inheritdoc />
        public object SyncRoot => this.syncRoot.Value;

        /// <inheritdoc />
        public bool IsSynchronized => false;

        /// <summary>
        /// The results buffer.
        /// </summary>
        private readonly TValue[] buffer;

        /// <summary>
        /// Current queue head.
        /// </summary>
        private int head;

        /// <summary>
        /// Current queue tail.
        /// </summary>
        private int tail;

        /// <inheritdoc />
        public int Count => (this.buffer.Length + this.head - this.tail)%this.buffer.Length;

        /// <summary>
        /// Gets the buffer capacity.
        /// </summary>
        public int Capacity => this.buffer.Length - 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="CircularBuffer{TValue}"/> class.
        /// </summary>
        /// <param name="capacity">The buffer capacity.</param>
        public CircularBuffer(int capacity)
        {
            // A capacity of 0 is allowed. It gives a one-slot array in which every Push
            // immediately pushes the tail forward, so the buffer always stays empty.
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(capacity), "capacity must be greater than or equal to 0");
            }

            // One slot is always left unused, so that head == tail means empty rather than full.
            // For example, capacity 3 allocates 4 slots, and Count goes from 0 to 3.
            this.buffer = new TValue[capacity + 1];
        }

        /// <summary>
        /// Pushes a value to the end of the buffer.
        /// </summary>
        /// <param name="value">The value.</param>
        public void Push(TValue value)
        {
            // head is the next free slot, and tail is the oldest element.
            this.buffer[this.head] = value;
            this.head = (this.head + 1)%this.buffer.Length;

            // ensure the tail doesn't wrap
            if (this.head == this.tail)
            {
                // When the buffer is full, the oldest element is dropped rather than the push
                // being rejected. For example, with capacity 2, pushing 1, 2 and 3 leaves 2 and 3.
                this.tail = (this.tail + 1)%this.buffer.Length;
            }
        }

        /// <summary>
        /// Pops a value from the front of the queue.
        /// </summary>
        /// <returns>The value at the front of the queue.</returns>
        public TValue Pop()
        {
            // head == tail is the empty state, as guaranteed by the spare slot.
            if (this.tail == this.head)
            {
                throw new InvalidOperationException("The buffer is empty");
            }

            // The popped slot is left holding the value. It is only cleared by Clear or
            // overwritten by a later Push.
            var result = this.buffer[this.tail];
            this.tail = (this.tail + 1)%this.buffer.Length;
            return result;
        }

        /// <summary>
        /// Clears the queue.
        /// </summary>
        public void Clear()
        {
            this.head = 0;
            this.tail = 0;
            // The array is cleared as well as the indices, so it no longer holds references to the
            // old elements.
            Array.Clear(this.buffer, 0, this.buffer.Length);
        }

        /// <summary>
        /// Copies the buffer entries into an array.
        /// </summary>
        /// <param name="array">The target array.</param>
        /// <param name="offset">The offset into the target array.</param>
        public void CopyTo(TValue[] array, int offset)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            // Count is read once, before copying, so both copy paths use the same value.
            var count = this.Count;

            if (count == 0)
            {
                return;
            }

            // The target array must have room for count elements starting at offset.
            array.CheckBounds(offset, count);

            if (this.head < this.tail)
            {
                // buffer wraps around at the end
                // copy [TAIL..END] then [START..HEAD)
                Array.Copy(this.buffer, this.tail, array, offset, this.buffer.Length - this.tail);
                // The second part starts where the first part ended in the target array. For
                // example, with 5 slots, tail 3 and head 1, slots 3 and 4 are copied and then slot
                // 0, three elements in all.
                Array.Copy(this.buffer, 0, array, offset + this.buffer.Length - this.tail, this.head);
            }
            else
            {
                // buffer is contiguous - copy [TAIL..HEAD]
                Array.Copy(this.buffer, this.tail, array, offset, count);
            }
        }

        /// <summary>
        /// Returns an iterator over the entries in this circular buffer.
        /// </summary>
        /// <returns>An iterator over the buffer entries.</returns>
        public IEnumerator<TValue> GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <inheritdoc />
        void ICollection.CopyTo(Array array, int offset)
        {
            // The cast throws if the array element type is not TValue.
            this.CopyTo((TValue[]) array, offset);
        }

        /// <summary>
        /// The enumerator
        /// </summary>
        private struct Enumerator : IEnumerator<TValue>
        {
            /// <summary>
            /// The instance being iterated over
            /// </summary>
            private readonly CircularBuffer<TValue> instance;

            /// <summary>
            /// The current entry
            /// </summary>
            private int index;

            /// <summary>
            /// The value is cached at MoveNext, so Current keeps returning it even if the buffer
            /// changes afterwards.
            /// </summary>
            private TValue current;

            /// <inheritdoc />
            public TValue Current
            {
                get
                {
                    // An index of -1 means MoveNext has not been called yet, and -2 means
                    // enumeration has ended.
                    if (this.index == -1)
                    {
                        throw new InvalidOperationException("Enumeration not started");
                    }

                    if (this.index == -2)
                    {
                        throw new InvalidOperationException("Enumeration finished");
                    }

                    return this.current;
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Enumerator" /> struct
            /// </summary>
            /// <param name="instance">The instance to iterate over</param>
            public Enumerator(CircularBuffer<TValue> instance)
            {
                // The enumerator holds no version check. It reads the live head and tail of the
                // buffer on each MoveNext.
                this.instance = instance;
                this.index = -1;
                this.current = default(TValue);
            }

            /// <inheritdoc />
            public bool MoveNext()
            {
                if (this.index == -2)
                {
                    // finished
                    return false;
                }

                // start of enumeration
                this.index = this.index == -1 ? this.instance.tail : (this.index + 1)%this.instance.buffer.Length;

                // Reaching head means every element from tail onward has been visited. The
                // enumerator then moves to the finished state, and later MoveNext calls return
                // false.
                if (this.index == this.instance.head)
                {
                    // finished
                    this.index = -2;
                    this.current = default(TValue);
                    return false;
                }

                this.current = this.instance.buffer[this.index];
                return true;
            }

            /// <inheritdoc />
            public void Reset()
            {
                // Reset goes back to the not-started state, and the next MoveNext starts again
                // from the current tail.
                this.index = -1;
                this.current = default(TValue);
            }

            /// <inheritdoc />
            public void Dispose()
            {
                // Dispose puts the enumerator in the finished state, so any later MoveNext returns
                // false.
                this.index = -2;
            }

            /// <inheritdoc />
            object IEnumerator.Current => Current;
        }
    }
}
