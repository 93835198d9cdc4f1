namespace EvteNex.ClientInterface.Data.Binary
{
    /// <summary>
    /// A binary value: an uninterpreted sequence of bytes.
    /// </summary>
    public interface IBinary : IBytes
    {
        /// <summary>
        /// Applies a binary delta to this value.
        /// </summary>
        /// <param name="delta">The delta to apply.</param>
        /// <returns>The new value.</returns>
        IBinary Apply(IBinaryDelta delta);

        /// <summary>
        /// Computes the binary delta from an original value to this value.
        /// </summary>
        /// <param name="original">The original value.</param>
        /// <returns>The delta that turns <paramref name="original"/> into this value.</returns>
        IBinaryDelta Diff(IBinary original);
    }
}
