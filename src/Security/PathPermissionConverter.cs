using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// Provides methods to convert <see cref="PathPermission" />
    /// to and from their binary representation.
    /// </summary>
    internal static class PathPermissionConverter
    {
        /// <summary>
        /// The highest expected numerical value of a <see cref="PathPermission" />.
        /// </summary>
        private const byte HIGHEST_PATH_PERMISSION = 11;

        /// <summary>
        /// Returns the byte representation of a PathPermission.
        /// </summary>
        /// <returns>
        /// The byte representation of the <see cref="PathPermission" />.
        /// </returns>
        /// <param name="permission">The <see cref="PathPermission" />
        /// to convert.</param>
        public static byte ToByte(this PathPermission permission)
        {
            // This is a direct cast of the numeric value with no range check on output.
            return (byte)permission;
        }

        /// <summary>
        /// Converts a binary value to a <see cref="PathPermission" />.
        /// </summary>
        /// <returns>
        /// The <see cref="PathPermission" /> that corresponds to the
        /// byte value or <c>null</c> if the value cannot be converted.
        /// </returns>
        /// <param name="permission">The byte value for the
        /// <see cref="PathPermission" />.</param>
        public static PathPermission? FromByteToPathPermission(byte permission)
        {
            // NOTE
            //
            // This client is more tolerant than the server regarding future protoocol versions.
            // The server may only tolerate existing permissions, whereas the client
            // might simply be notified of permissions that did not exist when this client was written.
            // This behaviour allows backward compatibility regarding the client being able to work
            // with servers of future protocol versions.
            return permission <= HIGHEST_PATH_PERMISSION
                ? (PathPermission?)permission
                : null;
        }
    }
}
