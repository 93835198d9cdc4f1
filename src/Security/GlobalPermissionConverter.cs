using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// Provides methods to convert <see cref="GlobalPermission" />
    /// to and from their binary representation.
    /// </summary>
    internal static class GlobalPermissionConverter
    {
        /// <summary>
        /// The highest expected numerical value of a <see cref="GlobalPermission" />.
        /// </summary>
        private const byte HIGHEST_GLOBAL_PERMISSION = 10;

        /// <summary>
        /// Returns the byte representation of a GlobalPermission.
        /// </summary>
        /// <returns>The byte representation of the <see cref="GlobalPermission" />.</returns>
        /// <param name="permission">The <see cref="GlobalPermission" /> to convert.</param>
        public static byte ToByte(this GlobalPermission permission)
        {
            // This is a direct cast, so the byte is the enum's numeric value. For example, 3 is
            // written as 3.
            return (byte)permission;
        }

        /// <summary>
        /// Converts a binary value to a <see cref="GlobalPermission" />.
        /// </summary>
        /// <returns>The <see cref="GlobalPermission" /> that corresponds to the byte value or <c>null</c>
        /// if the value cannot be converted.</returns>
        /// <param name="permission">The byte value for the <see cref="GlobalPermission" />.</param>
        public static GlobalPermission? FromByte(byte permission)
        {
            // NOTE
            //
            // This client is more tolerant than the server regarding future protoocol versions. 
            // The server may only tolerate existing permissions, whereas the client
            // might simply be notified of permissions that did not exist when this client was written.
            // This behaviour allows backward compatibility regarding the client being able to work
            // with servers of future protocol versions.
            return permission <= HIGHEST_GLOBAL_PERMISSION
                ? (GlobalPermission?)permission
                : null;
        }
    }
}
