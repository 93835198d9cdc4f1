namespace EvteNex.ClientInterface.Utils.Cache
{
    /// <summary>
    /// A cache of values by key.
    /// </summary>
    /// <typeparam name="TK">
    /// The type of the key.
    /// </typeparam>
    /// <typeparam name="TV">
    /// The type of the value.
    /// </typeparam>
    internal interface ICache<TK, TV>
    {
        /// <summary>
        /// Gets the value cached for a key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The cached value, or <c>default(TV)</c> if there is none.</returns>
        TV Get(TK key);

        /// <summary>
        /// Adds a value to the cache.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value to cache for <paramref name="key"/>.</param>
        void Add(TK key, TV value);
    }
}
