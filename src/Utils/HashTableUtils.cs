/*
 * Compares two non-generic hashtables entry by entry: they are equal when both hold the same
 * number of entries and each key of the first maps, in the second, to a value that Equals the
 * first's value.
 */
using System.Collections;

namespace EvteNex.ClientInterface.Utils {
    /// <summary>
    /// Utility methods for hashtables
    /// </summary>
    static class HashTableUtils {
        /// <summary>
        /// compare two hashtables for equality
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="hashtable"></param>
        /// <param name="hashtable2"></param>
        /// <returns></returns>
        internal static bool HashTablesEquals<T1, T2>(Hashtable hashtable, Hashtable hashtable2) {
            var isEqual = false;
            // A difference in count returns false at once, and the key loop is skipped.
            if(hashtable.Count == hashtable2.Count) {
                isEqual = true;
                foreach(DictionaryEntry entry in hashtable) {
                    if(hashtable2.ContainsKey(entry.Key)) {
                        // Values are compared with the second table's value as receiver, so that
                        // value must not be null.
                        if(!hashtable2[entry.Key].Equals(entry.Value)) {
                            isEqual = false;
                            break;
                        }
                    }
                    else {
                        isEqual = false;
                        break;
                    }
                }
            }
            return isEqual;
        }
    }
}
