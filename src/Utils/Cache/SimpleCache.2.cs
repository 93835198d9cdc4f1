using System.Collections.Concurrent;
using EvteNex.ClientInterface.Utils.Collections;
using EvteNex.ClientInterface.Utils.Hash;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Utils.Cache
{
    /// <summary>
    /// A simple cache implementation.
    /// </summary>
    /// <typeparam name="TK">Optional. The key type</typeparam>
    /// <typeparam name="TV">Optional. The value type</typeparam>
    /// <see cref="IDictionary{TKey, TValue}"/>
    internal class SimpleCache<TK, TV> : ICache<TK, TV>
    {
        // Inheritdoc
        public TV Get(TK key)
        {
            // A missing key leaves value at default(TV), so a miss is indistinguishable from a
            // stored default value.
            TV value;
            cached.TryGetValue(key, out value);
            return value;
        }

        // Inheritdoc
        public void Add(TK key, TV value)
        {
            // TryAdd never replaces an existing entry; a second Add for the same key is silently
            // ignored and the first value stays.
            cached.TryAdd(key, value);
        }

        /// <summary>
        /// Get hashcode.
        /// </summary>
        /// <returns>hash representing this cache</returns>
        public override int GetHashCode()
        {
            // The hash is derived from the current contents, so it changes as entries are added; a
            // cache used as a dictionary key must not be modified afterwards.
            return HashCode.GetKeyValueHashCode(cached);
        }

        /// <summary>
        /// True if this is equal to object.
        /// </summary>
        /// <param name="obj">object to compare to</param>
        /// <returns>If this is equal to object</returns>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            if (!(obj is SimpleCache<TK, TV>))
            {
                return false;
            }

            SimpleCache<TK, TV> objAsCache = (SimpleCache<TK, TV>)obj;
            // Two caches are equal when their dictionaries hold equal contents, regardless of
            // instance identity.
            return DictionaryUtils.DictionariesEquals(cached, objAsCache.cached);
        }

        /// <summary>
        /// Concurrent dictionary that is thread-safe
        /// </summary>
        private readonly ConcurrentDictionary<TK, TV> cached = new ConcurrentDictionary<TK, TV>();
    }
}
