namespace EvteNex.ClientInterface.Data.JSON
{
    /// <summary>
    /// A JSON value, held in its binary (CBOR) form.
    /// </summary>
    public interface IJSON : IBytes
    {
        /// <summary>
        /// Computes the binary delta from an original value to this value.
        /// </summary>
        /// <param name="original">The original value.</param>
        /// <returns>The delta that turns <paramref name="original"/> into this value.</returns>
        IBinaryDelta BinaryDiff(IJSON original);

        /// <summary>
        /// Applies a binary delta to this value.
        /// </summary>
        /// <param name="delta">The delta to apply.</param>
        /// <returns>The new value.</returns>
        IJSON Apply(IBinaryDelta delta);

        /// <summary>
        /// Checks that the value holds exactly one complete JSON value.
        /// </summary>
        /// <returns>This value.</returns>
        /// <exception cref="System.IO.InvalidDataException">The value is not valid JSON.</exception>
        IJSON Validate();

        /// <summary>
        /// Returns the value as JSON text.
        /// </summary>
        /// <returns>The JSON text.</returns>
        /// <exception cref="System.IO.InvalidDataException">The value is not valid JSON.</exception>
        string ToJSONString();
    }
}
