namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// An <see cref="IBytes"/> value that exposes the array segment holding its bytes, so that they
    /// can be read or written without a copy.
    /// </summary>
    internal interface IInternalBytes : IBytes
    {
        /// <summary>
        /// Gets the array holding the bytes. It must not be changed.
        /// </summary>
        byte[] Buffer { get; }

        /// <summary>
        /// Gets the index of the first byte in <see cref="Buffer"/>.
        /// </summary>
        int Offset { get; }

        /// <summary>
        /// Computes the binary delta from an original value to this value.
        /// </summary>
        /// <param name="original">The original value.</param>
        /// <returns>The delta that turns <paramref name="original"/> into this value.</returns>
        IBinaryDelta BinaryDiff(IInternalBytes original);

        /// <summary>
        /// Applies a binary delta to this value.
        /// </summary>
        /// <param name="delta">The delta to apply.</param>
        /// <returns>The new value.</returns>
        IInternalBytes Apply(IBinaryDelta delta);
    }
}
