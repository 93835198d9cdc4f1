namespace EvteNex.ClientInterface.Client.Internal.Streams
{
    using Callbacks;
    using Collections.Immutable;
    using Features;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Topics;
    using Utils;

    /// <summary>
    /// Message stream registry.
    /// </summary>
    [System.Obsolete("One-way messaging is deprecated in favor of request-response messaging. This method will be removed in a future release.")]
    public sealed class MessageStreamRegistry : IMessageStreamRegistry
    {

        /// <summary>
        /// Empty immutable list of input streams.
        /// </summary>
        private readonly IImmutableList<IMessageStream> noStreams = ImmutableList<IMessageStream>.Empty;

        /// <summary>
        /// Input streams indexed by selector.
        /// </summary>
        private readonly Dictionary<ITopicSelector, HashSet<IMessageStream>> streams = new Dictionary<ITopicSelector, HashSet<IMessageStream>>();

        /// <summary>
        /// Cache of topic paths to the lists of matching streams.
        /// </summary>
        private readonly ConcurrentDictionary<string, IImmutableList<IMessageStream>> cache = new ConcurrentDictionary<string, IImmutableList<IMessageStream>>();

        /// <summary>
        /// Streams to specify when no matching ones are found.
        /// </summary>
        private IImmutableList<IMessageStream> fallbackStreams;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageStreamRegistry"/> class.
        /// </summary>
        public MessageStreamRegistry()
        {
            // Starting from the shared empty list keeps fallbackStreams non-null, so
            // GetStreamsToNotify can return it directly without a null check.
            this.fallbackStreams = this.noStreams;
        }

        /// <summary>
        /// Adds an input stream.
        /// </summary>
        /// <param name="selector">The selector.</param>
        /// <param name="stream">The input stream.</param>
        public void Add(ITopicSelector selector, IMessageStream stream)
        {
            // Every mutation of streams, fallbackStreams and the cache happens under this one
            // lock, so a reader that misses the cache rebuilds from a consistent view.
            lock (this.streams)
            {
                HashSet<IMessageStream> streamSet;
                if (!this.streams.TryGetValue(selector, out streamSet))
                {
                    streamSet = new HashSet<IMessageStream>();
                    this.streams.Add(selector, streamSet);
                }

                // A stream already registered for this selector is a duplicate; returning here
                // leaves the cached lists untouched, so a stream is never appended twice.
                if (!streamSet.Add(stream))
                {
                    return;
                }

                // Cached entries for topics the new selector matches get the stream added in
                // place; entries it does not match stay valid, so the cache is never cleared.
                foreach (var entry in this.cache)
                {
                    if (selector.Selects(entry.Key))
                    {
                        // With returns a new immutable list, so readers holding the old list from
                        // GetStreamsToNotify keep a stable snapshot while the entry is replaced.
                        IImmutableList<IMessageStream> newList = entry.Value.With(stream);
                        this.cache.AddOrUpdate(entry.Key, newList, (s1, list) => newList);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a fallback stream.
        /// Default fallback streams will be notified of ALL messages if no other stream is
        /// notified.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void AddFallback(IMessageStream stream)
        {
            lock (this.streams)
            {
                // Fallback streams are kept in registration order in an immutable list; readers
                // take the reference without locking and always see a complete list.
                this.fallbackStreams = this.fallbackStreams.With(stream);
            }
        }

        /// <summary>
        /// Removes a stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Remove(IMessageStream stream)
        {
            bool changed;

            lock (this.streams)
            {
                // Comparing counts before and after Without is how removal from the fallback list
                // is detected, since Without reports no result of its own.
                int sz = this.fallbackStreams.Count;
                this.fallbackStreams = this.fallbackStreams.Without(stream);
                changed = this.fallbackStreams.Count != sz;

                bool updateCache = false;
                // Empty selectors are collected first and removed after the loop, because removing
                // from a Dictionary while enumerating it throws.
                var discard = new List<ITopicSelector>();
                foreach (var entry in this.streams)
                {
                    if (entry.Value.Remove(stream))
                    {
                        changed = true;
                        updateCache = true;
                        if (entry.Value.Count == 0)
                        {
                            discard.Add(entry.Key); // Store to discard
                        }
                    }
                }

                // discard can only be non-empty when a stream was removed from a set, which also
                // sets changed, so this guard never skips a pending discard.
                if (changed)
                {
                    foreach (ITopicSelector d in discard)
                    {
                        this.streams.Remove(d);
                    }
                }

                // The cache is only rewritten when a selector set lost the stream; a stream that
                // was only a fallback never appears in cached lists.
                if (updateCache)
                {
                    foreach (var entry in this.cache)
                    {
                        IImmutableList<IMessageStream> newList = entry.Value.Without(stream);
                        this.cache.AddOrUpdate(entry.Key, newList, (s1, list) => newList);
                    }
                }
            }

            // OnClose runs outside the lock so stream code cannot re-enter the registry while it
            // is held, and it runs only once, even if the stream was under several selectors.
            if (changed) // Only if a stream was removed.
            {
                stream.OnClose();
            }
        }

        /// <summary>
        /// Gets the input streams to notify of a value for a topic.
        /// </summary>
        /// <param name="topicPath">Topic path.</param>
        /// <returns>The input streams.</returns>
        public IReadOnlyCollection<IMessageStream> GetStreamsToNotify(string topicPath)
        {
            var ret = this.GetStreamsForTopic(topicPath);
            // An empty match list, cached or freshly built, falls through to the fallback streams;
            // with no fallbacks this returns the shared empty list.
            if (ret.Count > 0)
            {
                return ret;
            }

            return this.fallbackStreams;
        }

        /// <summary>
        /// Gets the streams for a specified topic path.
        /// </summary>
        /// <param name="topicPath">Topic path.</param>
        /// <returns>The set of streams.</returns>
        private IReadOnlyCollection<IMessageStream> GetStreamsForTopic(string topicPath)
        {
            IImmutableList<IMessageStream> ret;
            // The cache is read without the lock; a hit returns a snapshot that may miss an Add or
            // Remove that is running at the same time.
            if (this.cache.TryGetValue(topicPath, out ret))
            {
                return ret;
            }

            lock (this.streams)
            {
                // With no selectors registered the empty result is not cached, so the first
                // selector added later is not shadowed by a stale empty entry.
                if (this.streams.Count == 0)
                {
                    return this.noStreams;
                }

                // A HashSet merges a stream registered under several matching selectors, so it is
                // notified once per message.
                var found = new HashSet<IMessageStream>();
                foreach (var entry in this.streams)
                {
                    if (entry.Key.Selects(topicPath))
                    {
                        foreach (IMessageStream c in entry.Value)
                        {
                            found.Add(c);
                        }
                    }
                }

                var newList = ImmutableList.CreateRange(found);
                // Empty results are cached as well, so a topic with no matches skips the selector
                // scan until Add inserts a matching stream.
                this.cache.AddOrUpdate(topicPath, newList, (s, list) => newList);
                return newList;
            }
        }

        /// <summary>
        /// Discard the registry and notify actions.
        /// </summary>
        public void DiscardAll()
        {
            // Streams are gathered into a set so one registered under several selectors and as a
            // fallback gets exactly one OnError.
            var discard = new HashSet<IMessageStream>();

            lock (this.streams)
            {
                foreach (HashSet<IMessageStream> set in this.streams.Values)
                {
                    foreach (IMessageStream stream in set)
                    {
                        discard.Add(stream);
                    }
                }

                foreach (IMessageStream stream in this.fallbackStreams)
                {
                    discard.Add(stream);
                }

                // The cache is cleared with the streams so no cached list names a discarded stream.
                this.cache.Clear();
                this.streams.Clear();
                this.fallbackStreams = this.noStreams;
            }

            // Notify of discarded streams.
            foreach (IMessageStream s in discard)
            {
                // Errors are raised after the lock is released so stream callbacks cannot deadlock
                // against registry calls.
                s.OnError(ErrorReason.SESSION_CLOSED);
            }
        }

        /// <summary>
        /// String representation of the registry.
        /// </summary>
        /// <returns>The string value.</returns>
        public override string ToString()
        {
            lock (this.streams)
            {
                // The initial capacity is only a size guess: for example 3 selectors plus 1
                // fallback reserves 400 characters.
                var sb = new StringBuilder((this.streams.Count + this.fallbackStreams.Count) * 100);
                sb.Append(this.GetType().FullName);
                sb.Append('[');
                sb.Append(StringUtils.ToElementString(this.streams.Values.ToArray()));
                sb.Append(", ");
                sb.Append(StringUtils.ToElementString(this.fallbackStreams.ToArray()));
                sb.Append(']');
                return sb.ToString();
            }
        }
    }
}
