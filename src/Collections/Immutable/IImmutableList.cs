using System.Collections.Generic;

namespace EvteNex.ClientInterface.Collections.Immutable
{
    /// <summary>
    ///     An immutable list.
    /// </summary>
    /// <typeparam name="TValue">The value type.</typeparam>
    internal interface IImmutableList<TValue> : IReadOnlyList<TValue>
    {
        /// <summary>
        ///     Gets whether the list is empty.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        ///     Checks whether the list contains the given value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True if the value is in the list.</returns>
        bool Contains(TValue value);

        /// <summary>
        ///     Gets the index of the given value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The index of the value.</returns>
        int IndexOf(TValue value);

        /// <summary>
        ///     Returns a list with the given value added.
        /// </summary>
        /// <param name="value">The value.</param>
        IImmutableList<TValue> With(TValue value);

        /// <summary>
        ///     Returns a list with the given values added.
        /// </summary>
        /// <param name="values">The values.</param>
        IImmutableList<TValue> WithRange(IEnumerable<TValue> values);

        /// <summary>
        ///     Returns a list with the given value removed.
        /// </summary>
        /// <param name="value">The value.</param>
        IImmutableList<TValue> Without(TValue value);

        /// <summary>
        ///     Returns a list with the given values removed.
        /// </summary>
        /// <param name="values">The values.</param>
        IImmutableList<TValue> WithoutRange(IEnumerable<TValue> values);
    }
}
