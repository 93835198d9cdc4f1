using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Internal
{
	/// <summary>
	/// Generic registry-like of elements of type TElement that provides fast element set selection
	/// for a topic based on a topic selector. The collection of selectors is expected to change
	/// rarely, while the number of selections for a topic is expected to be large.
	/// An element is registered at most once for the same selector.
	/// 
	/// Registry provides fast lookup for topics (via a pseudo-cache) but only
	/// supports a very limited set of mutating operations.
	/// This prevents the cache from becoming inconsistent, since computation of the cache is not
	/// atomic with the backing cache mutations.
	/// </summary>
	/// <typeparam name="TElement">Type of elements in the registry</typeparam>
	/// Implementation notes:
	/// Does not implement Collection or Set, since varied semantics are just
	/// confusing. All operations are thread-safe, and atomic where possible.
	/// 
	/// The selected element cache internally stores registry elements as a persistent/immutable
	/// cache (just an immutable array list, really, with Set methods) to avoid unnecessary copying
	/// and synchronisation. This allows lock-free cache reads.
	internal sealed class Registry<TElement>
	{
		/// <summary>
		/// Only ever replaced under the lock, never mutated in place.
		/// </summary>
		private Cached fallbacks = Cached.EMPTY;

		/// <summary>
		/// Maps a topic path to its matching elements. Entries are written only under the lock but
		/// are read without it on a cache hit.
		/// </summary>
		private readonly ConcurrentDictionary<string, Cached> theCache =
			new ConcurrentDictionary<string, Cached>();

		/// <summary>
		/// Maps each selector to its elements in registration order. This dictionary is also the
		/// lock object for every write to the registry.
		/// </summary>
		private readonly IDictionary<ITopicSelector, IList<TElement>> theListeners =
			new Dictionary<ITopicSelector, IList<TElement>>();

		#region Public Methods

		/// <summary>
		/// Constructor.
		/// </summary>
		public Registry()
		{
		}

		/// <summary>
		/// Called when an element is removed from the registry.
		/// </summary>
		public event Action<TElement> ElementUnregistered;

		/// <summary>
		/// Create or widen a topic selection criteria. The given element will be notified
		/// of all changes that match the given selection criteria, in addition to any
		/// other changes that are registered for selectors that select a compatible
		/// topic path.
		/// </summary>
		/// <param name="selector">the topic selector pattern.</param>
		/// <param name="elem">the element to notify of each matching message.</param>
		public void Add(ITopicSelector selector, TElement elem)
		{
			lock (theListeners)
			{
				IList<TElement> newValues;
				// get the topic path selections known so far
				if (!this.theListeners.TryGetValue(selector, out newValues))
				{
					// unknown topic path selector: create
					// needs to be ordered, because topic tree may have overlapping topics
					newValues = new List<TElement>();
					theListeners[selector] = newValues;
				}
				// Add the specified element if it has not previously been registered for the
				// topic path selector
				if (!newValues.Contains(elem))
				{
					// A duplicate registration skips this block, so the cache is left as it is.
					newValues.Add(elem);
					// widen the cache: foreach selected topic, add the new element to its registry
					foreach (var entry in theCache)
					{
						var topicPath = entry.Key;
						if (selector.Selects(topicPath))
						{
							theCache[topicPath] = entry.Value.With(elem);
						}
					}
				}
			}
		}

		/// <summary>
		/// Add a fallback element, which gets notified of all changes.
		/// </summary>
		/// <param name="element">the fallback to add.</param>
		public void AddFallback(TElement element)
		{
			lock (theListeners)
			{
				this.fallbacks = this.fallbacks.With(element);
			}
		}

		/// <summary>
		/// Remove all mappings for the specified element.
		/// </summary>
		/// <param name="element">the element to remove.</param>
		public void Remove(TElement element)
		{
			var changed = false;
			lock (theListeners)
			{
				var fallbacksBefore = this.fallbacks.Count;
				// Without returns the same instance when the element is absent, so a change in
				// count means it was a fallback.
				this.fallbacks = this.fallbacks.Without(element);
				changed = fallbacksBefore != this.fallbacks.Count;
				// remove each element from each selection list
				var cacheUpdateRequired = false;
				var emptyLists = new List<ITopicSelector>();
				foreach (var entry in theListeners)
				{
					var otherListeners = entry.Value;
					if (otherListeners.Remove(element))
					{
						changed = true;
						cacheUpdateRequired = true;
						// Empty selectors are removed after the loop, because removing keys from a
						// Dictionary while enumerating it throws.
						if (otherListeners.Count == 0)
						{
							emptyLists.Add(entry.Key);
						}
					}
				}
				// if any lists have dropped to zero, there is no one interested in them
				foreach (var empty in emptyLists)
				{
					theListeners.Remove(empty);
				}
				// we have removed an element from at least one list; update the cache
				if (cacheUpdateRequired)
				{
					// Reference comparison: Without returns the same instance when the element was
					// not there, so only entries that held it are rewritten.
					foreach (var upd in theCache
						.Select(entry => new {entry, cached = entry.Value})
						.Select(@t => new {@t, without = @t.cached.Without(element)})
						.Where(@t => @t.@t.cached != @t.without)
						.Select(@t => new {entry = @t.@t.entry, without = @t.without})
						.Select(@t => new { selector = @t.entry.Key, without = @t.without }))
					{
						theCache[upd.selector] = upd.without;
					}
				}
			}

			// Raised outside the lock, so handlers do not run while it is held. It fires once even
			// when the element was in several lists.
			if (changed)
			{
				this.OnElementUnregistered(element);
			}
		}

		/// <summary>
		/// Return an immutable set of the elements for the given topic path.
		/// This includes all elements registered via selectors which select this topic path.
		/// </summary>
		/// <param name="topicPath">the topic path to select.</param>
		/// <returns>a set of elements.</returns>
		public ISet<TElement> GetForTopic(String topicPath)
		{
			Cached path2Elem;
			// in the common case (cache hit), we don't (need to) hold the lock
			if (theCache.TryGetValue(topicPath, out path2Elem))
			{
				return path2Elem;
			}
			lock (theListeners)
			{
				// Nothing is cached while no selectors exist, so each such lookup returns EMPTY
				// again.
				if (theListeners.Count == 0)
				{
					return Cached.EMPTY;
				}
				// determine all matching elements
				var allElements = new HashSet<TElement>();
				// allElements.Add acts as a filter. An element under two matching selectors
				// appears once, at its first position.
				path2Elem = Cached.FromElements(
					theListeners
						.Where(p => p.Key.Selects(topicPath))
						.SelectMany(p => p.Value)
						.Where(allElements.Add)
						.ToArray()
				);
				// cache all mappings as a bulk copy
				theCache[topicPath] = path2Elem;
				return path2Elem;
			}
		}

		/// <summary>
		/// Return an immutable set of elements whose selections match the topic path.
		/// The string representation of this structure will include currently selected
		/// elements.
		/// </summary>
		/// <param name="topicPath">the topic path to select.</param>
		/// <returns>the matching elements.</returns>
		public ISet<TElement> GetElementsToNotify(String topicPath)
		{
			// The cast holds because GetForTopic only ever returns Cached.
			var selectors = (Cached) GetForTopic(topicPath);
			// Fallbacks apply only when no selector matches. IsEmpty tests identity with EMPTY,
			// which holds because FromElements and Without return EMPTY for zero elements.
			return selectors.IsEmpty ? this.fallbacks : selectors;
		}

		/// <summary>
		/// Atomically discard all currently registered listeners
		/// </summary>
		/// <returns>the set of discarded elements</returns>
		public ISet<TElement> DiscardAll()
		{
			// A set, so an element held under several selectors or also as a fallback is returned
			// once. ElementUnregistered is not raised here.
			var discardedElements = new HashSet<TElement>();
			lock (theListeners)
			{
				foreach (var e in theListeners.Values.SelectMany(ls => ls))
				{
					discardedElements.Add(e);
				}
				foreach (var e in this.fallbacks)
				{
					discardedElements.Add(e);
				}
				theListeners.Clear();
				theCache.Clear();
				this.fallbacks = Cached.EMPTY;
			}
			return discardedElements;
		}

		/// <summary>
		/// Set only the fallback elements for this registry. Any existing fallbacks
		/// are discarded.
		/// </summary>
		/// <param name="listeners">the new fallback elements.</param>
		internal void SetFallbacks(params TElement[] listeners)
		{
			lock (theListeners)
			{
				// The params array becomes the backing store without a copy, and any duplicates in
				// it are kept.
				this.fallbacks = Cached.FromElements(listeners);
			}
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Handles the notification to clients that listeners have been removed.
		/// </summary>
		/// <param name="elem">the element that was removed.</param>
		private void OnElementUnregistered(TElement elem)
		{
			// Read once, so the null check and the call use the same delegate even if a subscriber
			// detaches concurrently.
			var handler = this.ElementUnregistered;
			if (handler != null)
			{
				handler(elem);
			}
		}

		/// <summary>
		/// The rendering here may be out-of date, at least some cache keys will reflect an outdated state. This is intended for logging, not debugging!
		/// </summary>
		/// <returns>the string representation</returns>
		public override string ToString()
		{
			lock (theListeners)
			{
				// lock to protect against iteration mutation
				var buffer = new StringBuilder(this.theListeners.Count*100);
				buffer.AppendFormat(" {0} {1}",
					StringUtils.ToElementString(this.theListeners.ToArray()),
					StringUtils.ToElementString(this.theCache.ToArray()));
				return buffer.ToString();
			}
		}

		#endregion Private Methods

		#region Private Types

		/// <summary>
		/// An enumeration of immutable elements
		/// </summary>
		private sealed class Cached : ISet<TElement>
		{
			private readonly IList<TElement> elems;

			/// <summary>
			/// The hash set is built only when a set comparison first needs it. Until then,
			/// Contains scans the list.
			/// </summary>
			private readonly Lazy<ISet<TElement>> elemSet;

			/// <summary>
			/// One shared empty instance per TElement; IsEmpty relies on its identity.
			/// </summary>
			public static readonly Cached EMPTY = new Cached(new TElement[0]);

			/**
			 * Construct a set from the given array of (immutable) elements.
			 *
			 * @param t the array to use to initialise this set.
			 */

			private Cached(IList<TElement> t)
			{
				elems = t;
				this.elemSet = new Lazy<ISet<TElement>>(() => new HashSet<TElement>(this.elems));
			}

			public bool IsEmpty => this == EMPTY;

			#region Factories

			public static Cached FromElements(IList<TElement> elements)
			{
				return elements.Count == 0 ? EMPTY : new Cached(elements);
			}

			#endregion Factories

			#region Factories

			/**
			 * Creates a new instance of Cached containing copy of this instance, plus the given element
			 *
			 * @param elem the element
			 * @return a new instance
			 */

			public Cached With(TElement elem)
			{
				// Returning this when the element is present lets callers detect no change by
				// reference.
				if (this.Contains(elem))
				{
					// compatible with original contract: returns "this" if no change
					return this;
				}
				// add to the backing store, creating a new instance
				var elemsIncluding = new TElement[Count + 1];
				this.CopyTo(elemsIncluding, 0);
				elemsIncluding[Count] = elem;
				return new Cached(elemsIncluding);
			}

			/**
			 * Creates a new instance of Cached containing copy of this instance, except the given element (iff included in original)
			 *
			 * @param elem the element
			 * @return a new instance
			 */

			public Cached Without(TElement elem)
			{
				// is this already an empty set?
				if (this.IsEmpty)
				{
					// can't remove: nothing there
					return this;
				}
				if (!Contains(elem))
				{
					return this;
				}
				// Removing the only element yields EMPTY, so IsEmpty stays true for every empty
				// result.
				if (Count == 1)
				{
					return EMPTY;
				}
				return new Cached(this.elems.Where(e => !e.Equals(elem)).ToArray());
			}

			#endregion Factories

			#region ISet implementation

			// ISet<T> methods

			/**
			 * @throws Set is read-only
			 */

			public bool Add(TElement item)
			{
				// All mutators throw NotSupportedException, because the set is read-only.
				throw new NotSupportedException();
			}

			/**
			 * @throws Set is read-only
			 */

			public void ExceptWith(IEnumerable<TElement> other)
			{
				throw new NotSupportedException();
			}

			/**
			 * @throws Set is read-only
			 */

			public void IntersectWith(IEnumerable<TElement> other)
			{
				throw new NotSupportedException();
			}

			public bool IsProperSubsetOf(IEnumerable<TElement> other)
			{
				return this.elemSet.Value.IsProperSubsetOf(other);
			}

			public bool IsProperSupersetOf(IEnumerable<TElement> other)
			{
				return this.elemSet.Value.IsProperSupersetOf(other);
			}

			public bool IsSubsetOf(IEnumerable<TElement> other)
			{
				return this.elemSet.Value.IsSubsetOf(other);
			}

			public bool IsSupersetOf(IEnumerable<TElement> other)
			{
				return this.elemSet.Value.IsSupersetOf(other);
			}

			public bool Overlaps(IEnumerable<TElement> other)
			{
				return this.elemSet.Value.Overlaps(other);
			}

			public bool SetEquals(IEnumerable<TElement> other)
			{
				return this.elemSet.Value.SetEquals(other);
			}

			/**
			 * @throws Set is read-only
			 */

			public void SymmetricExceptWith(IEnumerable<TElement> other)
			{
				throw new NotSupportedException();
			}

			/**
			 * @throws Set is read-only
			 */

			public void UnionWith(IEnumerable<TElement> other)
			{
				throw new NotSupportedException();
			}

			// ICollection<T> methods

			/**
			 * @throws Set is read-only
			 */

			void ICollection<TElement>.Add(TElement item)
			{
				throw new NotSupportedException();
			}

			/**
			 * @throws Set is read-only
			 */

			public void Clear()
			{
				throw new NotSupportedException();
			}

			public bool Contains(TElement item)
			{
				return this.elemSet.IsValueCreated ? this.elemSet.Value.Contains(item) : this.elems.Contains(item);
			}

			public void CopyTo(TElement[] array, int arrayIndex)
			{
				this.elems.CopyTo(array, arrayIndex);
			}

			public int Count => this.elems.Count;

			public bool IsReadOnly => true;

			/**
			 * @throws Set is read-only
			 */

			public bool Remove(TElement item)
			{
				throw new NotSupportedException();
			}

			// IEnumerable<T> methods

			public IEnumerator<TElement> GetEnumerator()
			{
				return this.elems.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			#endregion ISet implementation
		}

		#endregion Private Types
	}
}
