namespace EvteNex.ClientInterface.Messaging
{
    /// <summary>
    /// Convert between <see cref="MessageEncoding" /> and <see cref="byte" />.
    /// </summary>
    internal static class MessageEncodingConverter
    {
        /// <summary>
        /// Encoding mask (this mask can be ANDed with a 'type' field).
        /// </summary>
        private const byte ENCODING_MASK = 0xC0;

        /// <summary>
        /// Returns the <see cref="MessageEncoding" /> for the given <see cref="byte" /> value.
        /// </summary>
        /// <param name="value">
        /// The value for which an encoding is required.
        /// </param>
        /// <returns>
        /// The <see cref="MessageEncoding" />.
        /// </returns>
        public static MessageEncoding FromByte(byte value)
        {
            // Only the top two bits (mask 0xC0) carry the encoding; the low six carry the type.
            // For example, 0x45 masks to 0x40.
            MessageEncoding maskedValue = (MessageEncoding)(value & ENCODING_MASK);
            switch (maskedValue)
            {
                default:
                    // Any masked value other than ZLIB, reserved values included, is treated as
                    // uncompressed.
                    return MessageEncoding.NONE;

                case MessageEncoding.ZLIB:
                    return maskedValue;
            }
        }

        /// <summary>
        /// Returns the <see cref="byte" /> value for the given <see cref="MessageEncoding" />.
        /// This method <b>should only</b> be called using an encoding.
        /// </summary>
        /// <param name="value">
        /// The value for which a byte is required.
        /// </param>
        /// <returns>
        /// The <see cref="byte" />.
        /// </returns>
        public static byte ToByte(this MessageEncoding value)
        {
            // This is the plain enum value, so its bits fall in the 0xC0 range and it can be ORed
            // with a type byte.
            return (byte)(value);
        }
    }
}
