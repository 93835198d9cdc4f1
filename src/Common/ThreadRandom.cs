namespace EvteNex.ClientInterface.Common
{
    using System;
    using System.Threading;

    /// <summary>
    /// Each thread gets its own Random, because Random is not thread-safe. Each instance is seeded
    /// independently when first used on that thread.
    /// </summary>
    internal static class ThreadRandom
    {
        /// <summary>
        ///     The internal random number generator instance, hold per thread.
        /// </summary>
        private static readonly ThreadLocal<Random> INSTANCE =
            new ThreadLocal<Random>(() => new Random());

        /// <summary>
        ///     Gets the random number generator instance for the current thread.
        /// </summary>
        public static Random Value => INSTANCE.Value;
    }
}
