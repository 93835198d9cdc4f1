/*
 * Cache that keeps nothing: Add discards entries and Get returns default.
 */
namespace EvteNex.ClientInterface.Utils.Cache
{
    class NullCache<TK, TV> : ICache<TK, TV>
    {
        public TV Get(TK key)
        {
            return default(TV);
        }

        public void Add(TK key, TV value)
        {
        }
    }
}
