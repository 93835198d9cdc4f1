namespace EvteNex.ClientInterface.Utils.Cache
{
    using System.Collections.Concurrent;

    /// <summary>
    /// A <see cref="ICache{TK,TV}" /> that supports multi-threaded operation
    /// and no LRU eviction.
    /// </summary>
    /// <typeparam name="TK">
    /// The type of the key.
    /// </typeparam>
    /// <typeparam name="TV">
    /// The type of the value.
    /// </typeparam>
    internal class SimpleCache<TK, TV> : ICache<TK, TV>
    {
        /// <summary>
        /// The current state of the cache.
        /// </summary>
        private readonly ConcurrentDictionary<TK, TV> cached = new ConcurrentDictionary<TK, TV>();

        /// <inheritdoc />
        public TV Get(TK key)
        {
            TV foundValue;
            // A miss leaves default(TV), which is null or zero, so a stored default value can't be
            // told apart from a missing key. A null key throws ArgumentNullException.
            cached.TryGetValue(key, out foundValue);
            return foundValue;
        }

        /// <inheritdoc />
        public void Add(TK key, TV value)
        {
            // Ignoring the return value here - no strong guarantee is
            // available and it's simpler to just ignore an insertion failure.
            cached.TryAdd(key, value);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Both the hash and equality come from the current entries, so they change as entries
            // are added.
            return HashCode.GetKeyValueHashCode(cached);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // This is a reference check, since obj is typed as object.
            if (obj == this)
            {
                return true;
            }
            var other = obj as SimpleCache<TK, TV>;
            return other != null && DictionaryUtils.DictionariesEquals(cached, other.cached);
        }
    }
}
