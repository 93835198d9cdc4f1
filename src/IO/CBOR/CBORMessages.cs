/*
 * Defines the numeric building blocks of CBOR initial bytes and tracks how CBOR arrays and maps
 * nest. CBORConstants puts each major type in the top three bits of a byte and an additional-info
 * value in the low five bits, then combines them into fixed bytes for null, booleans, break and
 * floats. CBORContext holds the open container's type, declared length and item count. It saves
 * the enclosing state on a stack when SetArray or SetObject opens a container, and restores that
 * state when Switch closes it.
 */
namespace EvteNex.ClientInterface.IO.CBOR
{
    internal static class CBORConstants
    {
        // Major types
        public static readonly int MAJOR_TYPE_POSITIVE_INT = 0;
        public static readonly int MAJOR_TYPE_NEGATIVE_INT = 1;
        public static readonly int MAJOR_TYPE_BYTES = 2;
        public static readonly int MAJOR_TYPE_UNICODE = 3;
        public static readonly int MAJOR_TYPE_ARRAY = 4;
        public static readonly int MAJOR_TYPE_OBJECT = 5;
        public static readonly int MAJOR_TYPE_TAG = 6;
        public static readonly int MAJOR_TYPE_MISC = 7;

        // Prefixes
        public static readonly int PREFIX_POSITIVE_INT = MAJOR_TYPE_POSITIVE_INT << 5;
        public static readonly int PREFIX_NEGATIVE_INT = MAJOR_TYPE_NEGATIVE_INT << 5;
        public static readonly int PREFIX_BYTES = MAJOR_TYPE_BYTES << 5;
        public static readonly int PREFIX_UNICODE = MAJOR_TYPE_UNICODE << 5;
        public static readonly int PREFIX_ARRAY = MAJOR_TYPE_ARRAY << 5;
        public static readonly int PREFIX_OBJECT = MAJOR_TYPE_OBJECT << 5;
        public static readonly int PREFIX_TAG = MAJOR_TYPE_TAG << 5;
        public static readonly int PREFIX_MISC = MAJOR_TYPE_MISC << 5;

        // Suffixes
        public static readonly int SUFFIX_FALSE = 20;
        public static readonly int SUFFIX_TRUE = 21;
        public static readonly int SUFFIX_NULL = 22;
        public static readonly int SUFFIX_BITS8 = 24;
        public static readonly int SUFFIX_BITS16 = 25;
        public static readonly int SUFFIX_BITS32 = 26;
        public static readonly int SUFFIX_BITS64 = 27;
        public static readonly int SUFFIX_INDEFINITE = 31;

        // Constant bytes
        public static readonly byte BYTE_NULL = (byte)(PREFIX_MISC + SUFFIX_NULL);
        public static readonly byte BYTE_TRUE = (byte)(PREFIX_MISC + SUFFIX_TRUE);
        public static readonly byte BYTE_FALSE = (byte)(PREFIX_MISC + SUFFIX_FALSE);
        public static readonly byte BYTE_BREAK = (byte)(PREFIX_MISC + SUFFIX_INDEFINITE);
        public static readonly byte BYTE_HALF = (byte)(PREFIX_MISC + SUFFIX_BITS16);
        public static readonly byte BYTE_SINGLE = (byte)(PREFIX_MISC + SUFFIX_BITS32);
        public static readonly byte BYTE_DOUBLE = (byte)(PREFIX_MISC + SUFFIX_BITS64);

        // Constant values
        public static readonly int VALUE_INDEFINITE_LENGTH = -1;
        public static readonly int VALUE_NO_TAG = -1;
        public static readonly byte[] VALUE_ZERO_BYTES = new byte[0];
    }
}

namespace EvteNex.ClientInterface.IO.CBOR
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal sealed class CBORContext
    {
        private sealed class CBORStructureItem
        {
            public CBORType Type { get; }

            public int Length { get; }

            public int Count { get; }

            public CBORStructureItem(CBORType type, int length, int count)
            {
                Type = type;
                Length = length;
                Count = count;
            }
        }

        private readonly Stack<CBORStructureItem> contextStack;

        /// <summary>
        /// Null means no container is open; Next then does nothing and Switch returns null.
        /// </summary>
        private CBORType currentType;
        private int currentLength;
        private int currentCount;

        public int Depth => contextStack.Count;

        public bool IsObject => currentType == CBORType.OBJECT_START;

        public bool IsArray => currentType == CBORType.ARRAY_START;

        /// <summary>
        /// True while more items may follow: always for an indefinite length, otherwise until the
        /// count reaches the declared length, e.g. length 2 after one Next gives 1 &lt; 2.
        /// </summary>
        public bool IsExpectingValues => IsIndefinite || currentCount < currentLength;

        public bool IsIndefinite => currentLength == CBORConstants.VALUE_INDEFINITE_LENGTH;

        public CBORContext()
        {
            contextStack = new Stack<CBORStructureItem>();
            currentType = null;
            currentLength = CBORConstants.VALUE_INDEFINITE_LENGTH;
            currentCount = 0;
        }

        /// <summary>
        /// Restores the enclosing state and returns the end type matching the container just
        /// closed; length receives the restored length. With no container open nothing is popped
        /// and null is returned.
        /// </summary>
        public CBORType Switch(out int length)
        {
            CBORType endType = null;
            if (currentType == CBORType.ARRAY_START)
            {
                Pop();
                endType = CBORType.ARRAY_END;
            }
            else if (currentType == CBORType.OBJECT_START)
            {
                Pop();
                endType = CBORType.OBJECT_END;
            }

            length = currentLength;

            return endType;
        }

        public void SetArray(int length)
        {
            Push();
            currentType = CBORType.ARRAY_START;
            // Any negative length collapses to -1, so -5 is treated as indefinite.
            currentLength = Math.Max(CBORConstants.VALUE_INDEFINITE_LENGTH, length);
            currentCount = 0;
        }

        public void SetObject(int length)
        {
            Push();
            currentType = CBORType.OBJECT_START;
            currentLength = Math.Max(CBORConstants.VALUE_INDEFINITE_LENGTH, length);
            currentCount = 0;
        }

        /// <summary>
        /// For a definite length the count is clamped, so with length 2 a third call leaves it at
        /// 2.
        /// </summary>
        public void Next()
        {
            if (currentType == null)
            {
                return;
            }

            currentCount++;
            if (!IsIndefinite && currentCount > currentLength)
            {
                currentCount = currentLength;
            }
        }

        private void Pop()
        {
            if (contextStack.Count == 0)
            {
                return;
            }

            var previous = contextStack.Pop();
            currentType = previous.Type;
            currentLength = previous.Length;
            currentCount = previous.Count;
        }

        private void Push()
        {
            // Saves the state being left so Pop can later restore its type, length and count.
            var previous = new CBORStructureItem(currentType, currentLength, currentCount);
            contextStack.Push(previous);
        }
    }
}
