using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Utils {

    /// <summary>
    /// Adds useful extensions to <see cref="IList{T}"/>.
    /// </summary>
    internal static class ListExtensions {

        /// <summary>
        /// Wrap the provided item as an <see cref="IList{T}"/>.
        /// </summary>
        /// <param name="iList">The list</param>
        /// <param name="item">The item to wrap as an IList.</param>
        /// <typeparam name="T">The type of the item</typeparam>
        /// <returns>A singleton list containing the provided item.</returns>
        public static IList<T> SingletonList<T>(this IList<T> iList, T item) {
            // Returns a new read-only list holding only item. Adding to or removing from the
            // result throws NotSupportedException.
            return Enumerable.Range(0, 1).Select(i => item).ToList().AsReadOnly();
        }

        /// <summary>
        /// Compare this IEnumerable to an another IEnumerable to check whether all elements of
        /// this collection are elements of the other collection.
        /// </summary>
        /// <param name="a">This collection that will be check to see if it is a subset of the other collection.</param>
        /// <param name="b">The collection to check if this collection is a subset of.</param>
        /// <typeparam name="T">The type of the elements in this collection, and the other collection.</typeparam>
        /// <returns>True if all elements of this collection are elements of the other collection.</returns>
        public static bool IsSubsetOf<T>(this IEnumerable<T> a, IEnumerable<T> b) {
            // Except removes duplicates, so multiplicity is ignored: [1,1] counts as a subset of
            // [1]. An empty a is always a subset.
            return !a.Except(b).Any();
        }
    }
}
