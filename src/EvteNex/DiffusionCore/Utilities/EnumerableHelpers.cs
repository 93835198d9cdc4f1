using System.Collections;
using System.Linq;

namespace EvteNex.DiffusionCore.Utilities
{
    /// <summary>
    /// Helpers for comparing non-generic sequences.
    /// </summary>
    internal static class EnumerableHelpers
    {
        /// <summary>
        /// Determines whether two sequences hold equal elements in the same order, comparing the elements with
        /// <see cref="object.Equals(object, object)"/>. Two <c>null</c> sequences are equal, and a <c>null</c>
        /// sequence is not equal to a sequence that is not <c>null</c>.
        /// </summary>
        /// <param name="first">The first sequence.</param>
        /// <param name="second">The second sequence.</param>
        /// <returns><c>true</c> if the sequences are equal, otherwise <c>false</c>.</returns>
        public static bool SequenceEquals(this IEnumerable first, IEnumerable second)
        {
            if (first == null || second == null)
            {
                return first == null && second == null;
            }

            return first.Cast<object>().SequenceEqual(second.Cast<object>());
        }
    }
}
