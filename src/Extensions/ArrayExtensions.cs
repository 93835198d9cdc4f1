using System;
using System.Globalization;

namespace EvteNex.ClientInterface.Extensions
{
    /// <summary>
    /// Extension methods for arrays.
    /// </summary>
    internal static class ArrayExtensions
    {
        /// <summary>
        /// Checks that a range of <paramref name="count"/> elements starting at <paramref name="offset"/> lies
        /// within the array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="offset">The index of the first element of the range.</param>
        /// <param name="count">The number of elements in the range.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="array"/> is <c>null</c>.</exception>
        /// <exception cref="IndexOutOfRangeException">If <paramref name="offset"/> or <paramref name="count"/> is out of range for <paramref name="array"/>.</exception>
        public static void CheckBounds(this Array array, int offset, int count)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            // The subtraction cannot overflow, unlike offset + count, once both are known to be
            // non-negative. An empty range at the very end of the array is allowed.
            if (offset < 0 || count < 0 || offset > array.Length || count > array.Length - offset)
            {
                throw new IndexOutOfRangeException(string.Format(
                    CultureInfo.InvariantCulture,
                    "Range [{0}, {0} + {1}) is out of bounds for an array of length {2}.",
                    offset, count, array.Length));
            }
        }

        /// <summary>
        /// Determines whether a segment of this array holds the same bytes as a segment of another array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="offset">The index of the first byte of the segment of <paramref name="array"/>.</param>
        /// <param name="other">The other array.</param>
        /// <param name="otherOffset">The index of the first byte of the segment of <paramref name="other"/>.</param>
        /// <param name="length">The number of bytes in each segment.</param>
        /// <returns><c>true</c> if the two segments hold the same bytes, otherwise <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="array"/> or <paramref name="other"/> is <c>null</c>.</exception>
        /// <exception cref="IndexOutOfRangeException">If a segment is out of range for its array.</exception>
        public static bool IsSegmentEqual(this byte[] array, int offset, byte[] other, int otherOffset, int length)
        {
            array.CheckBounds(offset, length);
            other.CheckBounds(otherOffset, length);

            for (int i = 0; i < length; i++)
            {
                if (array[offset + i] != other[otherOffset + i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
