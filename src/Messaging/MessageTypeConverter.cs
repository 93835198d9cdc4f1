namespace EvteNex.ClientInterface.Messaging
{
    /// <summary>
    /// Convert between <see cref="MessageType" /> and <see cref="byte" />.
    /// </summary>
    internal static class MessageTypeConverter
    {
        /// <summary>
        /// Type mask (this mask can be ANDed with a raw type).
        /// </summary>
        private const byte TYPE_MASK = 0x3F;

        /// <summary>
        /// Returns the <see cref="MessageType" /> for the given <see cref="byte" /> value.
        /// </summary>
        /// <param name="value">
        /// The value for which a <see cref="MessageType" /> is required.
        /// </param>
        /// <returns>
        /// The <see cref="MessageType" />.
        /// </returns>
        public static MessageType FromByte(byte value)
        {
            // Keeps the low six bits only. For example, 0xC5 gives type 0x05, so 64 distinct types
            // are possible.
            return (MessageType)(value & TYPE_MASK);
        }

        /// <summary>
        /// Returns the <see cref="byte" /> value for the given <see cref="MessageType" />.
        /// This method <b>should only</b> be called a <see cref="MessageType" />.
        /// </summary>
        /// <param name="value">
        /// The value for which a byte is required.
        /// </param>
        /// <returns>
        /// The <see cref="byte" />.
        /// </returns>
        public static byte ToByte(this MessageType value)
        {
            // Emits the enum value as it is, with no encoding bits added.
            return (byte)(value);
        }
    }
}
