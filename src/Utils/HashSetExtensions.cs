/*
 * Compares two sequences as sets, ignoring order and duplicates, by loading the first into a
 * HashSet.
 */
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Utils {
    /// <summary>
    /// Compares sequences as sets.
    /// </summary>
    static class HashSetExtensions {
        public static bool SetEquals<T>(this IEnumerable<T> source, IEnumerable<T> other) {
            var set = new HashSet<T>(source);
            return set.SetEquals(other);
        }
    }
}
