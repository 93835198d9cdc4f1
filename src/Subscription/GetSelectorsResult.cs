using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// Result from a request to get a scope map contained by a subscription.
    /// </summary>
    internal sealed class GetSelectorsResult
    {
        /// <summary>
        /// Initializes a new instance of <see cref="GetSelectorsResult"/>.
        /// </summary>
        ///
        /// <param name="scopes">The scope map.</param>
        public GetSelectorsResult(Dictionary<string, List<StringTopicSelection>> scopes)
        {
            // Each list is wrapped in a StringTopicSelectionList, so equality and hashing use that
            // type rather than List reference equality.
            Scopes = new Dictionary<string, StringTopicSelectionList>();
            foreach (KeyValuePair<string, List<StringTopicSelection>> next in scopes)
            {
                Scopes.Add(next.Key, new StringTopicSelectionList(next.Value));
            }
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (obj is GetSelectorsResult msg)
            {
                return DictionariesEquals(Scopes, msg.Scopes);
            }
            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return HashCode.GetKeyValueHashCode(Scopes);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Dictionary does not override ToString, so this prints the type name rather than the
            // entries.
            return $"GetSelectorsResult [Scopes={Scopes}]";
        }

        public Dictionary<string, StringTopicSelectionList> Scopes { get; }

        /// <summary>
        /// Compare two dictionaries of scopes as equal.
        /// </summary>
        ///
        /// <param name="dict">The first dictionary.</param>
        /// <param name="dict2">The second dictionary.</param>
        /// <returns><c>true</c> if dictionaries are equal, <c>false</c> if dictionaries are not equal.</returns>
        private bool DictionariesEquals(
            Dictionary<string, StringTopicSelectionList> dict,
            Dictionary<string, StringTopicSelectionList> dict2)
        {
            bool result = false;

            // Equal counts plus every key of the first found in the second, with equal values,
            // means the key sets are identical. A dictionary cannot hold duplicate keys.
            if (dict.Count == dict2.Count)
            {
                result = true;
                foreach (KeyValuePair<string, StringTopicSelectionList> pair in dict)
                {
                    if (dict2.TryGetValue(pair.Key, out StringTopicSelectionList value))
                    {
                        if (!value.Equals(pair.Value))
                        {
                            result = false;
                            break;
                        }
                    }
                    else
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }
    }
}
