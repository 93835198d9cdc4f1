using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EvteNex;

/// <summary>
/// Order-dependent polynomial hash seeded with 17 and multiplied by 31 per element. Overflow wraps
/// silently in the default unchecked context.
/// </summary>
internal static class HashCode {

    private const int FIRST_PRIME = 17;

    private const int SECOND_PRIME = 31;

    /// <summary>
    /// The seed that <see cref="Calculate{T}"/> starts from when there is no earlier hash to go on from.
    /// </summary>
    public const int INITIAL_HASH = FIRST_PRIME;

    /// <summary>
    /// Goes on from <paramref name="hash"/> with each value in turn: the running hash is multiplied by 31
    /// and the value's hash added, so Calculate(INITIAL_HASH, a, b) equals Combine(hash of a, hash of b).
    /// </summary>
    /// <remarks>
    /// A null value adds 0. A collection other than a string adds the hash of its elements in order (see
    /// <see cref="GetValueHashCode{TValue}(IEnumerable{TValue})"/>), so two collections whose elements are
    /// equal in the same order add the same, as sequence equality needs.
    /// </remarks>
    /// <param name="hash">The hash to go on from, <see cref="INITIAL_HASH"/> or an earlier result.</param>
    /// <param name="values">The values to add to the hash.</param>
    /// <returns>The combined hash.</returns>
    public static int Calculate<T>(int hash, params T[] values) {

        foreach (var value in values) {
            hash = (hash * SECOND_PRIME) + GetHashCodeOf(value);
        }

        return hash;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Combine(params int[] hashCodes) {

        // Null and empty both yield 0 rather than the seed 17, so they hash alike.
        if (hashCodes == null || hashCodes.Length == 0) {
            return 0;
        }

        var combinedHash = FIRST_PRIME;

        foreach (var hash in hashCodes) {
            // Example: Combine(1, 2) gives (17*31+1)*31+2 = 16370, while Combine(2, 1) gives
            // 16401.
            combinedHash = (combinedHash * SECOND_PRIME) + hash;
        }

        return combinedHash;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetValueHashCode<TValue>(this IEnumerable<TValue> enumerable) {

        // Unlike Combine, an empty sequence returns the seed 17 and only null returns 0.
        if (enumerable == null) {
            return 0;
        }

        var hashCode = FIRST_PRIME;

        foreach (var item in enumerable) {
            // Null items contribute 0, so a null and an item whose hash is 0 are
            // indistinguishable.
            hashCode = (hashCode * SECOND_PRIME) + (item?.GetHashCode() ?? 0);
        }

        return hashCode;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetValueHashCode<TValue>(
        this IEnumerable<TValue> enumerable,
        IEqualityComparer<TValue> equalityComparer) {

        if (enumerable == null) {
            return 0;
        }

        var hashCode = FIRST_PRIME;

        foreach (var item in enumerable) {
            // The comparer is used unchecked; a null comparer throws once the first item is
            // reached.
            hashCode = (hashCode * SECOND_PRIME) + equalityComparer.GetHashCode(item);
        }

        return hashCode;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetKeyValueHashCode<TKey, TValue>(
        this IEnumerable<KeyValuePair<TKey, TValue>> enumerable) {

        if (enumerable == null) {
            return 0;
        }

        var hashCode = FIRST_PRIME;

        // Sorting by key makes the result independent of enumeration order, so equal dictionaries
        // hash equally. Keys must be comparable or OrderBy throws.
        foreach (var keyValue in enumerable.OrderBy(x => x.Key)) {
            hashCode = (hashCode * SECOND_PRIME) + (keyValue.Key?.GetHashCode() ?? 0);
            hashCode = (hashCode * SECOND_PRIME) + (keyValue.Value?.GetHashCode() ?? 0);
        }

        return hashCode;
    }

    /// <summary>
    /// The hash that <see cref="Calculate{T}"/> adds for one value.
    /// </summary>
    private static int GetHashCodeOf(object value) {

        switch (value) {
            case null:
                return 0;
            case string text:
                // A string is a sequence of characters too, but its own hash is already by value.
                return text.GetHashCode();
            case IEnumerable items:
                return items.Cast<object>().GetValueHashCode();
            default:
                return value.GetHashCode();
        }
    }
}
