using System.Collections;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// An immutable collection of <see cref="IStreamProxy"/>s.
    /// </summary>
    /// <seealso cref="IReadOnlyCollection{IStreamProxy}" />
    internal sealed class ImmutableStreamProxyCollection : IReadOnlyCollection<IStreamProxy>
    {
        /// <summary>
        /// Shared empty instance; it is never changed because every operation copies the set.
        /// </summary>
        private static readonly ImmutableStreamProxyCollection EMPTY = new ImmutableStreamProxyCollection();
        private readonly HashSet<IStreamProxy> streamProxies;

        /// <summary>
        /// Creates an <see cref="ImmutableStreamProxyCollection"/> containing the given proxies.
        /// </summary>
        /// <param name="proxies">The proxies.</param>
        /// <returns>A new <see cref="ImmutableStreamProxyCollection"/>.</returns>
        public static ImmutableStreamProxyCollection Create(params IStreamProxy[] proxies)
        {
            if (proxies == null)
            {
                // A null array yields the shared empty collection.
                return EMPTY;
            }
            
            if (proxies.Length == 0)
            {
                return EMPTY;
            }

            if (proxies.Length == 1)
            {
                // Duplicates within the given proxies collapse to one entry, since the set keeps
                // each proxy once.
                return EMPTY.With(proxies[0]);
            }

            // More than 1 proxy
            return EMPTY.WithRange(proxies);
        }

        /// <summary>
        /// Creates an <see cref="ImmutableStreamProxyCollection"/> containing the given proxies.
        /// </summary>
        /// <param name="proxies">The proxies.</param>
        /// <returns>A new <see cref="ImmutableStreamProxyCollection"/>.</returns>
        public static ImmutableStreamProxyCollection CreateRange(IEnumerable<IStreamProxy> proxies)
        {
            // Returns the shared empty instance when the given proxies are empty.
            return EMPTY.WithRange(proxies);
        }

        /// <inheritdoc/>
        public int Count
        {
            get
            {
                return streamProxies.Count;
            }
        }

        /// <summary>
        /// Returns a value indicating if the collection is empty.
        /// </summary>
        /// <value>
        /// <c>true</c> if empty; otherwise, <c>false</c>.
        /// </value>
        public bool IsEmpty
        {
            get
            {
                return streamProxies.Count == 0;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        private ImmutableStreamProxyCollection()
        {
            this.streamProxies = new HashSet<IStreamProxy>();
        }

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="streamProxies">a hashset of IStreamProxy</param>
        private ImmutableStreamProxyCollection(HashSet<IStreamProxy> streamProxies)
        {
            // Takes ownership of the given set; callers pass only freshly built copies, so nothing
            // else can change it.
            this.streamProxies = streamProxies;
        }

        /// <inheritdoc/>
        public IEnumerator<IStreamProxy> GetEnumerator()
        {
            return streamProxies.GetEnumerator();
        }

        /// <summary>
        /// Read only check proxies contains proxy
        /// </summary>
        /// <param name="proxy">IStreamProxy</param>
        /// <returns><c>true</c> proxies containes proxy; otherwise, <c>false</c> if proxy not in the collection of proxies</returns>
        public bool Contains(IStreamProxy proxy)
        {
            return streamProxies.Contains(proxy);
        }

        /// <summary>
        /// Returns a new collection with the given IStreamProxy added to it.
        /// </summary>
        /// <param name="proxy">The proxy to add.</param>
        /// <returns>A new <see cref="ImmutableStreamProxyCollection"/>.</returns>
        public ImmutableStreamProxyCollection With(IStreamProxy proxy)
        {
            // The set is copied so this instance stays unchanged.
            var newSet = new HashSet<IStreamProxy>(streamProxies);

            if (!newSet.Add(proxy))
            {
                // The proxy is already present, so this collection is returned unchanged
                return this;
            }

            return new ImmutableStreamProxyCollection(newSet);
        }

        /// <summary>
        /// Returns a new collection with the given IEnumarable of IStreamProxy added to it.
        /// </summary>
        /// <param name="proxyRange">The proxies to add.</param>
        /// <returns>A new <see cref="ImmutableStreamProxyCollection"/>.</returns>
        public ImmutableStreamProxyCollection WithRange(IEnumerable<IStreamProxy> proxyRange)
        {
            var newSet = new HashSet<IStreamProxy>(streamProxies);

            newSet.UnionWith(proxyRange);

            // The union only ever grows the set, so an unchanged count means nothing new was
            // added.
            if (newSet.Count == streamProxies.Count)
            {
                // All proxies are already present, so this collection is returned unchanged
                return this;
            }

            return new ImmutableStreamProxyCollection(newSet);
        }

        /// <summary>
        /// Returns a new collection without any of the IStreamProxys which <paramref name="predicate"/> matches.
        /// </summary>
        /// <param name="predicate">
        /// A <see cref="Predicate{T}" /> that defines the conditions of the
        /// <see cref="IStreamProxy"/>s to remove.
        /// </param>
        /// <returns>A new <see cref="ImmutableStreamProxyCollection"/>.</returns>
        public ImmutableStreamProxyCollection Without(System.Predicate<IStreamProxy> predicate)
        {
            // Skips copying when there is nothing to remove.
            if (streamProxies.Count == 0)
            {
                return this;
            }

            var newSet = new HashSet<IStreamProxy>(streamProxies);

            if (newSet.RemoveWhere(predicate) == 0)
            {
                // Return the same instance if no proxies were marked to remove.
                return this;
            }

            if (newSet.Count == 0)
            {
                // An emptied collection is replaced by the shared empty instance.
                return EMPTY;
            }

            return new ImmutableStreamProxyCollection(newSet);
        }

        /// <inheritdoc/>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
