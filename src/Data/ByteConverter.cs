namespace EvteNex.ClientInterface.Data
{
    /// <summary>
    /// Converts a range of a byte array to a value.
    /// </summary>
    /// <typeparam name="TResult">The type of the value.</typeparam>
    /// <param name="bytes">The array holding the bytes.</param>
    /// <param name="offset">The index of the first byte.</param>
    /// <param name="length">The number of bytes.</param>
    /// <returns>The value.</returns>
    internal delegate TResult ByteConverter<out TResult>(byte[] bytes, int offset, int length);
}
