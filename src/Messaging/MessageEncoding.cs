namespace EvteNex.ClientInterface.Messaging
{
    /// <summary>
    /// The encoding of a message body, carried in the top two bits (mask 0xC0) of the first byte of
    /// the message, ORed with the <see cref="MessageType"/>.
    /// </summary>
    internal enum MessageEncoding : byte
    {
        /// <summary>
        /// The body is not encoded.
        /// </summary>
        NONE = 0x00,

        /// <summary>
        /// The body is compressed with ZLIB.
        /// </summary>
        ZLIB = 0x40
    }
}
