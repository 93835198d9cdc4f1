using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// Converts TopicPermission to and from byte based
    /// values used on the wire.
    /// </summary>
    internal static class TopicPermissionConverter
    {
        // As this value must be stable in the face of potential
        // new unknown values from the server, then this is:
        // - the highest value for TopicPermission at this version.
        // If new TopicPermission values are added, then
        // - higher values can be returned as null from FromByte()
        // - this value should be updated
        private const byte HIGHEST_TOPIC_PERMISSION = 10;

        /// <summary>
        /// Convert a sensible value into a wire value. This ToByte named
        /// method is meant to be used as an extension method, so the
        /// calling code looks like:
        /// 
        /// topicPermission.ToByte()
        /// 
        /// There isn't corresponding ToTopicPermission method as that exists
        /// in the user API already with a different signature.
        /// </summary>
        /// <param name="permission">value to convert</param>
        /// <returns>byte equivalent of permission</returns>
        public static byte ToByte(this TopicPermission permission)
        {
            return (byte)permission;
        }

        /// <summary>
        /// Convert a wire value to a sensible value. For symmetry, this
        /// is a static method, unlike the ToByte case.
        /// </summary>
        /// <param name="permission">value to convert</param>
        /// <returns>a nullable topic permission</returns>
        public static TopicPermission? FromByte(byte permission)
        {
            // Bytes above the highest known permission map to null, so newer server values do not
            // produce undefined enum values; for example 11 returns null and 10 maps directly.
            if (permission > HIGHEST_TOPIC_PERMISSION)
            {
                return null;
            }
            else
            {
                // As permission is at most HIGHEST_TOPIC_PERMISSION at this point,
                // then there can be a mapping.
                return (TopicPermission)permission;
            }
        }
    }
}
