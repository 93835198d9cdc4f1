namespace EvteNex.ClientInterface.Client.Content.Encoding
{
    /// <summary>
    /// Compresses and decompresses content bytes.
    /// </summary>
    internal interface ICompressor
    {
        /// <summary>
        /// Compress the supplied bytes.
        /// </summary>
        /// <param name="bytes">the bytes to compress</param>
        /// <returns>the compressed bytes</returns>
        byte[] Compress(byte[] bytes);

        /// <summary>
        /// Decompress the supplied bytes.
        /// </summary>
        /// <param name="bytes">the bytes to decompress</param>
        /// <returns>the decompressed bytes</returns>
        byte[] Decompress(byte[] bytes);
    }
}
