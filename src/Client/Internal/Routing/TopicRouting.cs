using System;
using System.Collections.Generic;
using NLog;
using System.Threading;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Features.Topics;
using System.Collections.Concurrent;
using EvteNex.ClientInterface.Collections.Immutable;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.ClientInterface.Extensions;
using System.Linq;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Callbacks;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
	/// <summary>
	/// An <see cref="ITopicRouting"/> implementation
	/// </summary>
	/// <seealso cref="ITopicRouting"/>
	internal sealed class TopicRouting : ITopicRouting, IStreamRegistry
	{
		/// <summary>
		/// A collection of topic types that are able to convert updates to any data type
		/// </summary>
		private static readonly HashSet<TopicType> UNIVERSAL_TOPICS = new HashSet<TopicType>
		{
			TopicType.BINARY,
			TopicType.DOUBLE,
			TopicType.INT64,
			TopicType.JSON,
			TopicType.STRING,
			TopicType.TIME_SERIES,
			TopicType.RECORD_V2
		};

		/// <summary>
		/// My logger
		/// </summary>
		private static readonly ILogger LOG = LogManager.GetCurrentClassLogger();

		private readonly IDataTypes dataTypes;

		/// <summary>
		/// Whether optimisation should be refused; turned on for partial views
		/// </summary>
		private volatile bool isCacheDisabled;

		/// <summary>
		/// Whether the session has been closed
		/// </summary>
		private volatile bool isClosed;

		/// <summary>
		/// Adapter that coordinates synchronous access to two-level topic cache.
		/// </summary>
		private readonly TopicCacheAdapter topicCache = new TopicCacheAdapter();

		/// <summary>
		/// A map of <see cref="ITopicSelector"/> to <see cref="IStream{T}"/> references
		/// </summary>
		[Obsolete("INTERNAL: Will be removed in a future release.")]
		private readonly ConcurrentDictionary<ITopicSelector, ImmutableStreamProxyCollection> streamProxies
			= new ConcurrentDictionary<ITopicSelector, ImmutableStreamProxyCollection>();

		/// <summary>
		/// Proxies that will receive values for any topic.
		/// </summary>
		private ImmutableStreamProxyCollection fallbackProxies = ImmutableStreamProxyCollection.Create();

		/// <summary>
		/// Starts open with value caching enabled; dataTypes resolves the value type for each
		/// converting topic cache entry.
		/// </summary>
		public TopicRouting(IDataTypes dataTypes)
		{
			this.dataTypes = dataTypes;
			this.isCacheDisabled = false;
			this.isClosed = false;
		}

		/// <summary>
		/// Disables caching of topic values in favour of raw <see cref="IBytes" /> representations on streams.
		/// Delta updates will be received as complete values, too.
		/// </summary>
		public void DisableValueCaching()
		{
			this.isCacheDisabled = true;
		}

		public void NotifySubscription(int topicId, string topicPath, ITopicSpecification specification)
		{
			// Streams whose selectors match the path are gathered first so the new cache entry is
			// built already holding them.
			var streams = StreamsForTopicPath(topicPath);

			var topicType = specification.Type;
			ITopicCacheEntry cacheEntry;

			// Once caching is disabled, every later subscription gets a non-converting entry that
			// passes raw bytes; entries already cached keep their kind.
			if (isCacheDisabled || !UNIVERSAL_TOPICS.Contains(topicType))
			{
				cacheEntry = new NoConversionTopicCacheEntry(topicPath, specification, streams);
			}
			else if (topicType == TopicType.TIME_SERIES)
			{
				// A time series entry is typed by its event value type, read from the
				// specification properties, not by the topic type itself.
				var timeSeriesTopicType = specification.Properties[TopicSpecificationProperty.TimeSeriesEventValueType];
				var valueType = this.dataTypes.Get(timeSeriesTopicType);

				cacheEntry = new TimeSeriesTopicCacheEntry(topicPath, specification, valueType, dataTypes, streams);
			}
			else
			{
				// Other universal types look up their data type by the lowercased topic type name.
				var valueType = this.dataTypes.Get(TopicTypeConverter.GetName(topicType).ToLower());
				cacheEntry = new DataTypeTopicCacheEntry(topicPath, specification, valueType, dataTypes, streams);
			}

			// The entry is cached before any stream is told of the subscription, so a duplicate ID
			// or path throws here and no stream is notified.
			this.topicCache.AddEntry(topicId, topicPath, cacheEntry);

			cacheEntry.NotifyInitialStreamsOfSubscription(fallbackProxies,
				this.RemoveStreamProxy,
				this.RemoveFallbackStreamProxy);
		}

		/// <summary>
		/// Every cached entry notifies its streams with SUBSCRIPTION_REFRESH before both indexes
		/// are emptied.
		/// </summary>
		public void NotifyUnsubscriptionOfAllTopics()
		{
			foreach (var topicCacheEntry in topicCache)
			{
				NotifyStreamsOfUnsubscription(
					topicCacheEntry,
					TopicUnsubscribeReason.SUBSCRIPTION_REFRESH);
			}

			this.topicCache.Clear();
		}

		public void NotifyValue(IInternalSession session, int topicId, IBytes data)
		{
			if (isClosed)
			{
				return;
			}

			var topicCacheEntry = topicCache.GetEntry(topicId);

			// An unknown topic ID means this update cannot be routed, so the session gets an error
			// and is closed rather than the update being dropped.
			if (topicCacheEntry == null)
			{
				session.OnError(new SessionError("Data loss on topic with ID " + topicId +
					" - possibly due to reconnection : Session closing."));
				session.Close();
				return;
			}

			HandleValue(data, topicCacheEntry);
		}

		public void NotifyValue(IInternalSession session, string topicPath, IBytes data)
		{
			if (isClosed)
			{
				return;
			}

			var topicCacheEntry = topicCache.GetEntry(topicPath);

			// Same data-loss handling as the ID overload, keyed by path.
			if (topicCacheEntry == null)
			{
				session.OnError(new SessionError("Data loss on topic " + topicPath +
					" - possibly due to reconnection : Session closing."));
				session.Close();
				return;
			}

			HandleValue(data, topicCacheEntry);
		}

		private void HandleValue(IBytes data, ITopicCacheEntry entry)
		{
			entry.HandleValue(data, fallbackProxies, this.RemoveStreamProxy, this.RemoveFallbackStreamProxy);
		}

		public void NotifyDelta(IInternalSession session, int topicId, IBytes data)
		{
			if (isClosed)
			{
				return;
			}

			var topicCacheEntry = topicCache.GetEntry(topicId);

			// Same lookup and data-loss handling as NotifyValue, applied to deltas.
			if (topicCacheEntry == null)
			{
				session.OnError(new SessionError("Data loss on topic with ID " + topicId +
					" - possibly due to reconnection : Session closing."));
				session.Close();
				return;
			}

			HandleDelta(data, topicCacheEntry);
		}

		public void NotifyDelta(IInternalSession session, string topicPath, IBytes data)
		{
			if (isClosed)
			{
				return;
			}

			var topicCacheEntry = topicCache.GetEntry(topicPath);

			if (topicCacheEntry == null)
			{
				session.OnError(new SessionError("Data loss on topic " + topicPath +
					" - possibly due to reconnection : Session closing."));
				session.Close();
				return;
			}

			HandleDelta(data, topicCacheEntry);
		}

		private void HandleDelta(IBytes data, ITopicCacheEntry entry)
		{
			entry.HandleDelta(data, fallbackProxies, this.RemoveStreamProxy, this.RemoveFallbackStreamProxy);
		}

		/// <summary>
		/// An unknown ID is ignored, so repeated unsubscriptions for one topic notify its streams
		/// at most once.
		/// </summary>
		public void NotifyUnsubscription(int topicId, TopicUnsubscribeReason reason)
		{
			ITopicCacheEntry removed = topicCache.RemoveEntry(topicId);

			if (removed != null)
			{
				NotifyStreamsOfUnsubscription(removed, reason);
			}
		}

		private void NotifyStreamsOfUnsubscription(ITopicCacheEntry removed, TopicUnsubscribeReason reason)
		{
			removed.NotifyStreamsOfUnsubscription(reason, fallbackProxies, RemoveStreamProxy, RemoveFallbackStreamProxy);
		}

		[Obsolete("INTERNAL: Will be removed in a future release.")]
		public void AddStream<TValue>(ITopicSelector topics, IValueStream<TValue> stream)
		{
			AddStreamProxy(topics, new ValueStreamProxy<TValue>(stream));
		}

		[Obsolete("INTERNAL: Will be removed in a future release.")]
		public void AddTimeSeriesStream<TValue>(ITopicSelector selector, IValueStream<IEvent<TValue>> stream)
		{
			AddStreamProxy(selector, new TimeSeriesEventStreamProxy<TValue>(stream));
		}

		[Obsolete("INTERNAL: Will be removed in a future release.")]
		private void AddStreamProxy(ITopicSelector selector, IStreamProxy streamProxy)
		{
			if (isClosed)
			{
				return;
			}

			// Atomically either adds a new value for the selector key, or updates the old one.
			streamProxies.AddOrUpdate(
				// Add if it's a new key
				key : selector,
				addValueFactory: key =>
				{
					UpdateTopicCacheEntries(selector, streamProxy);
					return ImmutableStreamProxyCollection.Create(streamProxy);
				},
				// Update if it's an existing key
				updateValueFactory: (key, old) =>
				{
					// A proxy already registered under this selector leaves both the collection
					// and the cached entries unchanged.
					if (!old.Contains(streamProxy))
					{
						UpdateTopicCacheEntries(selector, streamProxy);
						return old.With(streamProxy);
					}
					// No change
					return old;
				});
		}

		[Obsolete("INTERNAL: Will be removed in a future release.")]
		private void UpdateTopicCacheEntries(ITopicSelector selector, IStreamProxy streamProxy)
		{
			// Only topics already subscribed receive the new proxy here; topics subscribed later
			// pick it up through StreamsForTopicPath.
			foreach (var topicCacheEntry in topicCache)
			{
				if (selector.Selects(topicCacheEntry.TopicPath))
				{
					topicCacheEntry.AddStream(streamProxy, fallbackProxies, RemoveStreamProxy, RemoveFallbackStreamProxy);
				}
			}
		}

		public void AddFallbackStream<TValue>(IValueStream<TValue> stream)
		{
			AddFallbackStreamProxy(new ValueStreamProxy<TValue>(stream));
		}

		/// <summary>
		/// Copy-on-write update of an immutable collection with compare-and-swap, retried on
		/// contention. Only the thread whose swap wins notifies cached entries, so each added proxy
		/// is announced once.
		/// </summary>
		private void AddFallbackStreamProxy(IStreamProxy proxy)
		{
			var spin = new SpinWait();
			while (true)
			{
				if (isClosed)
				{
					return;
				}

				var current = fallbackProxies;
				var newVersion = current.With(proxy);
				// With returning the same instance means the proxy is already present, so nothing
				// changes and nothing is notified.
				if (newVersion == current)
				{
					return;
				}

				// Only update the cache - which is the whole purpose of this method - 
				// if we successfully updated the collection
				if (Interlocked.CompareExchange(ref fallbackProxies, newVersion, current) == current)
				{
					foreach (var topicCacheEntry in topicCache)
					{
						topicCacheEntry.NotifyFallbackSubscription(proxy, this.RemoveFallbackStreamProxy);
					}
					return;
				}
				// Failed to update the cache due to concurrent change, retry
				spin.SpinOnce();
			}
		}

		/// <summary>
		/// Matches proxies by stream equality and removes them from the fallback set and every
		/// selector. OnClose runs at most once per call and only if something was removed; its
		/// non-fatal exceptions are logged, not propagated.
		/// </summary>
		public void RemoveStream(Callbacks.IStream stream)
		{
			if (isClosed)
			{
				return;
			}

			Predicate<IStreamProxy> predicate =
				(proxy) => proxy.GetStream().Equals(stream);

			var removed = RemoveFallbackStreamProxy(predicate);

			bool removedFromTopic = RemoveStreamProxy(predicate);

			// Cached entries are only cleaned when a selector held the stream; a fallback-only
			// stream has no per-topic proxy to remove.
			if (removedFromTopic)
			{
				removed = true;
				// Stop the stream receiving any more notifications
				foreach (var topicCacheEntry in topicCache)
				{
					topicCacheEntry.RemoveStream(predicate, fallbackProxies, this.RemoveFallbackStreamProxy);
				}
			}

			if (removed)
			{
				// Close the stream after routing cache is updated
				try
				{
					stream.OnClose();
				}
				catch (Exception anything) when (!anything.IsFatal())
				{
					LOG.Error(anything, "Topic stream '{0}' threw exception: {1}", stream, anything.Message);
				}
			}
		}

		/// <summary>
		/// Matches by reference, so only this exact proxy instance goes, not other proxies wrapping
		/// the same stream.
		/// </summary>
		private void RemoveFallbackStreamProxy(IStreamProxy streamProxy)
		{
			RemoveFallbackStreamProxy(x => object.ReferenceEquals(x, streamProxy));
		}

		/// <summary>
		/// Returns true only if this call changed the collection; false when closed or when nothing
		/// matched.
		/// </summary>
		private bool RemoveFallbackStreamProxy(Predicate<IStreamProxy> predicate)
		{
			var spin = new SpinWait();
			while (true)
			{
				if (isClosed)
				{
					return false;
				}

				var current = fallbackProxies;
				var newVersion = current.Without(predicate);
				if (newVersion == current)
				{
					return false;
				}
				if (Interlocked.CompareExchange(ref fallbackProxies, newVersion, current) == current)
				{
					return true;
				}
				spin.SpinOnce();
			}
		}

		/// <summary>
		/// Reference match, for use as the removal callback given to cache entries.
		/// </summary>
		private void RemoveStreamProxy(IStreamProxy streamProxy)
		{
			RemoveStreamProxy(x => object.ReferenceEquals(x, streamProxy));
		}

		private bool RemoveStreamProxy(Predicate<IStreamProxy> predicate)
		{
			// DiffusionStreams can subscribe to multiple selectors
			var selectors = this.streamProxies.Keys;
			
			bool removed = false;
			foreach (var selector in selectors)
			{
				if (isClosed)
				{
					return false;
				}
				if (RemoveStreamProxy(selector, predicate))
				{
					removed = true;
				}
			}
			return removed;
		}

		[Obsolete("INTERNAL: Will be removed in a future release.")]
		private bool RemoveStreamProxy(ITopicSelector selector, Predicate<IStreamProxy> predicate)
		{
			// No need to lock here since everything works via the ConcurrentDictionary methods
			var spin = new SpinWait();
			while (true)
			{
				if (isClosed)
				{
					// ClientInterface is being closed, abort.
					return false;
				}

				// First find the selector
				if (!streamProxies.TryGetValue(selector, out var current))
				{
					return false;
				}

				// Second remove that stream proxy from the collection. If the stream proxy has already been removed,
				// we can go no further.
				var newVersion = current.Without(predicate);
				// Without returns the same instance when nothing matched.
				if (object.ReferenceEquals(newVersion, current))
				{
					// Stream proxy isn't present
					return false;
				}

				// If all stream proxies have been removed, we can just remove the selector itself!
				if (newVersion.Count == 0)
				{
					// An emptied collection removes the selector key rather than being stored
					// empty.
					streamProxies.TryRemove(selector, out current);
					return true;
				}

				// Second co-op : we only want to complete the removal if we were interacting with the latest value
				if (streamProxies.TryUpdate(selector, newVersion, current))
				{
					return true;
				}

				// If we weren't, spin around and try again with the new value
				spin.SpinOnce();
			}
		}

		/// <summary>
		/// Return all stream proxies targeted by any selector matching the given topic path.
		/// </summary>
		/// <returns>A sequence of proxies; it is legal to return the same one more than once.</returns>
		private IEnumerable<IStreamProxy> StreamsForTopicPath(string topicPath)
		{
			if (streamProxies.Count == 0)
			{
				return ImmutableList<IStreamProxy>.Empty;
			}

			// A proxy registered under several matching selectors appears once, since the set
			// removes duplicates.
			var result = new HashSet<IStreamProxy>();
			foreach (var current in streamProxies)
			{
				if (current.Key.Selects(topicPath))
				{
					foreach (var proxy in current.Value)
					{
						result.Add(proxy);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sets isClosed before clearing, so notifications and registrations that check it stop.
		/// Proxies are merged into one set so each receives SESSION_CLOSED once, even if it was
		/// both a fallback and selector proxy.
		/// </summary>
		public void Close()
		{
			if (isClosed)
			{
				return;
			}

			isClosed = true;
			this.topicCache.Clear();

			// Exchange takes the fallback collection and empties it in one atomic step.
			HashSet<IStreamProxy> knownProxies = new HashSet<IStreamProxy>(
				Interlocked.Exchange(ref fallbackProxies, ImmutableStreamProxyCollection.Create()));
			foreach (var collection in streamProxies.Values)
			{
				knownProxies.UnionWith(collection);
			}
			this.streamProxies.Clear();

			foreach (var knownProxy in knownProxies)
			{
				knownProxy.OnError(ErrorReason.SESSION_CLOSED);
			}
		}

		/// <summary>
		/// Internal data-structure that combines two double-indexed data structures both representing topic details.
		/// This also provides synchronous access to the data structures, since we work with them together.
		/// </summary>
		private sealed class TopicCacheAdapter : IEnumerable<ITopicCacheEntry>
		{
			/// <summary>
			/// Two indexes to the same entries, one by path and one by ID.
			/// </summary>
			private readonly ConcurrentDictionary<string, ITopicCacheEntry> byPath = new ConcurrentDictionary<string, ITopicCacheEntry>();
			private readonly ConcurrentDictionary<int, ITopicCacheEntry> byId = new ConcurrentDictionary<int, ITopicCacheEntry>();

			/// <summary>
			/// Enumerate topic cache entries.
			/// </summary>
			/// <returns></returns>
			public IEnumerator<ITopicCacheEntry> GetEnumerator() => byId.Values.GetEnumerator();

			/// <summary>
			/// Add a new entry to both indexes.
			/// </summary>
			/// <exception cref="InvalidOperationException"> when either index already contains an entry</exception>
			public void AddEntry(int topicId, string topicPath, ITopicCacheEntry cacheEntry)
			{
				ITopicCacheEntry oldPathEntry = null;
				// The update factory records the displaced entry; by the time the exception is
				// thrown, the new entry has already replaced it. A path clash throws before the ID
				// index is touched.
				byPath.AddOrUpdate(topicPath, cacheEntry, (key, entry) => { oldPathEntry = entry; return cacheEntry; });
				if (oldPathEntry != null)
				{
					throw new InvalidOperationException($"Existing entry {oldPathEntry} found for path {topicPath} when adding {cacheEntry}");
				}

				ITopicCacheEntry oldIdEntry = null;
				byId.AddOrUpdate(topicId, cacheEntry, (key, entry) => { oldIdEntry = entry; return cacheEntry; });
				if (oldIdEntry != null)
				{
					throw new InvalidOperationException($"Existing entry {oldIdEntry} found for id {topicId} when adding {cacheEntry}");
				}
			}

			/// <summary>
			/// Null when absent; callers treat null as data loss.
			/// </summary>
			public ITopicCacheEntry GetEntry(int topicId) => byId.TryGetValue(topicId, out var entry) ? entry : null;
			public ITopicCacheEntry GetEntry(string topicPath) => byPath.TryGetValue(topicPath, out var entry) ? entry : null;

			/// <summary>
			/// Remove the entry from both indexes if present in both.
			/// </summary>
			/// <returns>the removed entry, or null if no entry was removed; this may be the same as the entry returned by GetEntry before it was removed</returns>
			public ITopicCacheEntry RemoveEntry(int topicId)
			{
				// Removal is keyed by ID; the path to remove is taken from the removed entry.
				if (!byId.TryRemove(topicId, out var removed))
				{
					return null;
				}
				byPath.TryRemove(removed.TopicPath, out _);
				return removed;
			}

			public void Clear()
			{
				// Clears the path index first, then the ID index.
				byPath.Clear();
				byId.Clear();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
		}
	}
}
