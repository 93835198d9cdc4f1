/*
 * Builds immutable lists from an array or a sequence by starting from the shared empty list and
 * adding elements through With or WithRange.
 */
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Collections.Immutable
{
    internal static class ImmutableList
    {
        public static IImmutableList<TValue> Create<TValue>(params TValue[] values)
        {
            // Under params, a single null argument binds as a null array, so this case yields a
            // one-element list holding default(TValue).
            if (values == null)
            {
                return ImmutableList<TValue>.Empty.With(default(TValue));
            }

            switch (values.Length)
            {
                case 0:
                    return ImmutableList<TValue>.Empty;
                case 1:
                    return ImmutableList<TValue>.Empty.With(values[0]);
                default:
                    return ImmutableList<TValue>.Empty.WithRange(values);
            }
        }
        
        public static IImmutableList<TValue> CreateRange<TValue>(IEnumerable<TValue> values)
        {
            return ImmutableList<TValue>.Empty.WithRange(values);
        }
    }
}
