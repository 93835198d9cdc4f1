using System.Collections.Concurrent;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Utils
{
    /// <summary>
    /// Utility methods for dictionaries.
    /// </summary>
    static class DictionaryUtils
    {
        /// <summary>
        /// Checks two dictionaries for equality.
        /// </summary>
        /// <typeparam name="TKey">The Key</typeparam>
        /// <typeparam name="TValue">The Value</typeparam>
        /// <param name="dict">The first dictionary</param>
        /// <param name="dict2">The second dictionary</param>
        /// <returns></returns>
        public static bool DictionariesEquals<TKey, TValue>(Dictionary<TKey, TValue> dict, Dictionary<TKey, TValue> dict2) {
            // Equal means the same count and every key of dict present in dict2 with an equal
            // value. With equal counts and unique keys, this also covers every key of dict2. Keys
            // are looked up with dict2's comparer. A null dictionary throws.
            var isEqual = false;
            if(dict.Count == dict2.Count) {
                isEqual = true;
                foreach(var entry in dict) {
                    TValue v;
                    if (dict2.TryGetValue(entry.Key, out v)) {
                        if (!AreEqual(v, entry.Value)) {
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

        /// <summary>
        /// Two nulls are equal and one null is not. Otherwise value1.Equals decides, so reference
        /// types without an override compare by identity.
        /// </summary>
        private static bool AreEqual<TValue>(TValue value1, TValue value2)
        {
            // Two nulls handled / nothing to do.
            if (value1 == null && value2 == null)
            {
                return true;
            }

            // Only one is null... not equals
            if ((value1 == null && value2 != null) || (value1 != null && value2 == null))
            {
                return false;
            }

            if (!value1.Equals(value2))
                return false;

            return true;
        }

        /// <summary>
        /// Checks two concurrentdictionaries for equality.
        /// </summary>
        /// <typeparam name="TKey">The Key</typeparam>
        /// <typeparam name="TValue">The Value</typeparam>
        /// <param name="dict">The first dictionary</param>
        /// <param name="dict2">The second dictionary</param>
        /// <returns></returns>
        public static bool DictionariesEquals<TKey,TValue>(ConcurrentDictionary<TKey, TValue> dict, ConcurrentDictionary<TKey, TValue> dict2) {
            // The same rules as the Dictionary overload. Count and enumeration are separate reads,
            // so concurrent writers can make the result match no single moment.
            var isEqual = false;
            if(dict.Count == dict2.Count) {
                isEqual = true;
                foreach(var entry in dict) {
                    TValue v;
                    if(dict2.TryGetValue(entry.Key, out v)) {
                        if (!AreEqual(v, entry.Value))
                        {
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
