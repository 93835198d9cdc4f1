namespace EvteNex.ClientInterface.Extensions
{
    /// <summary>
    /// The order in which the bytes of a multi-byte value are laid out.
    /// </summary>
    public enum ByteOrder
    {
        /// <summary>
        /// The most significant byte comes first (big endian, network byte order).
        /// </summary>
        MostSignificantByte,

        /// <summary>
        /// The least significant byte comes first (little endian).
        /// </summary>
        LeastSignificantByte
    }
}
