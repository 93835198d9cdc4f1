using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Utils {

    /// <summary>Adds useful extensions to the System.Linq.IEnumerable interface.</summary>
    internal static class EnumerableExtensions {

        /// <summary>
        /// Determines whether two sequences are equal by comparing the elements by using their default equality comparers, and returns true if both lists are null
        /// which differs from the default functionality of returning false if both lists are null.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static bool NullRespectingSequenceEqual<T>(this IEnumerable<T> first, IEnumerable<T> second) {
            // Both null gives true and exactly one null gives false. Otherwise elements are
            // compared in order with the default comparer, so [1,2] against [2,1] is false.
            return (first == null && second == null) || (first != null && second != null && first.SequenceEqual(second));
        }

    }
}
