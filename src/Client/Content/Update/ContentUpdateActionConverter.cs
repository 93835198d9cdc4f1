using System;

namespace EvteNex.ClientInterface.Client.Content.Update {

    /// <summary>
    /// Conversions between ContentUpdateAction and byte values.
    /// </summary>
    internal static class ContentUpdateActionConverter {
        /// <summary>
        /// Convert a ContentUpdateAction to a byte value.
        /// </summary>
        /// @return Converted byte value.
        public static byte ToByte(this ContentUpdateAction value) {
            // The byte is the enum's underlying value, so renumbering the enum changes the
            // serialised form.
            return (byte) value;
        }

        /// <summary>
        /// Convert a byte value to a ContentUpdateAction.
        /// </summary>
        /// @param value Byte value.
        /// @return ContentUpdateAction value.
        public static ContentUpdateAction FromByte(byte value) {
            // Bytes above 2 are rejected. An action with a higher value needs this bound raised.
            if(value > 2) {
                throw new ArgumentException(
                    string.Format("Invalid content update action {0}.", value), "value");
            }

            return (ContentUpdateAction) value;
        }
    }
}
