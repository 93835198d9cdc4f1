namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// A kind of delta that a data type supports, without the value and delta types.
    /// </summary>
    public interface IDeltaType
    {
        /// <summary>
        /// Reads a delta from its binary form.
        /// </summary>
        /// <param name="input">The bytes of the delta.</param>
        /// <returns>The delta.</returns>
        object ReadDelta(byte[] input);

        /// <summary>
        /// Applies a delta to a value.
        /// </summary>
        /// <param name="oldValue">The value the delta was computed from.</param>
        /// <param name="delta">The delta to apply.</param>
        /// <returns>The new value.</returns>
        object Apply(object oldValue, object delta);
    }

    /// <summary>
    /// A kind of delta between two values of type <typeparamref name="TValue"/>.
    /// </summary>
    /// <typeparam name="TValue">The value type.</typeparam>
    /// <typeparam name="TDelta">The delta type.</typeparam>
    public interface IDeltaType<TValue, TDelta> : IDeltaType
    {
        /// <summary>
        /// Computes the delta between two values.
        /// </summary>
        /// <param name="oldValue">The original value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>The delta that turns <paramref name="oldValue"/> into <paramref name="newValue"/>.</returns>
        TDelta Diff(TValue oldValue, TValue newValue);

        /// <summary>
        /// Converts a delta to its binary form.
        /// </summary>
        /// <param name="delta">The delta.</param>
        /// <returns>The bytes of the delta.</returns>
        IBytes ToBytes(TDelta delta);
    }
}
