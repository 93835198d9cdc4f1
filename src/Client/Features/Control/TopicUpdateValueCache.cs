/*
 * Holds cached values by topic path in a dictionary. Every member takes the same lock, so reads,
 * writes and removals never interleave.
 */
namespace EvteNex.ClientInterface.Client.Features.Control
{
    using System.Collections.Generic;
    using System.Linq;
    using Topics;
    using EvteNex.ClientInterface.Client.Topics;
    using System;

    /// <summary>
    /// These bytes are in (DPTP) update value form.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class TopicUpdateValueCache : ITopicUpdateValueCache
    {
        private readonly object locker = new object();
        /// <summary>
        /// The initial capacity of 100 only sets the starting size; the dictionary still grows past
        /// it.
        /// </summary>
        private readonly Dictionary<string, object> cache = new Dictionary<string, object>(100);

        public object Get(string topicPath)
        {
            lock (locker)
            {
                // Returns null when the path is absent, which looks the same as a stored null
                // value.
                return cache.TryGetValue(topicPath, out object oldValue) ? oldValue : null;
            }
        }

        public object Put(string topicPath, object newValue)
        {
            lock (locker)
            {
                // When the path is absent, TryGetValue leaves oldValue null, so the first Put for
                // a path returns null.
                cache.TryGetValue(topicPath, out object oldValue);
                // The indexer adds a new entry or replaces an existing one, so a duplicate path
                // keeps only the newest value.
                cache[topicPath] = newValue;
                return oldValue;
            }
        }

        public object Remove(string topicPath)
        {
            lock (locker)
            {
                if (cache.TryGetValue(topicPath, out object oldValue))
                {
                    cache.Remove(topicPath);
                    return oldValue;
                }
                else
                {
                    return null;
                }
            }
        }

        public void Remove(ITopicSelector selector)
        {
            lock (locker)
            {
                // ToArray copies the keys first, because removing from the dictionary while
                // enumerating its live key collection would throw InvalidOperationException.
                foreach (string topicPath in cache.Keys.ToArray())
                {
                    // The selector decides each key on its own, so a selector that matches nothing
                    // leaves the cache unchanged.
                    if (selector.Selects(topicPath))
                    {
                        cache.Remove(topicPath);
                    }
                }
            }
        }

        public void Clear()
        {
            lock (locker)
            {
                cache.Clear();
            }
        }
    }
}
