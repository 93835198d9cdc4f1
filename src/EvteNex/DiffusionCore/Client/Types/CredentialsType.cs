namespace EvteNex.DiffusionCore.Client.Types
{
    /// <summary>
    /// The types of <see cref="ICredentials"/>, each with the byte code that goes on the wire
    /// before the credentials bytes.
    /// </summary>
    public sealed class CredentialsType : ByteCodeEnum<CredentialsType>
    {
        /// <summary>
        /// The ordinal of each member is its byte code, so members are only ever added at the end.
        /// </summary>
        private enum CredentialsTypeEnum
        {
            NONE,
            PLAIN_PASSWORD,
            CUSTOM
        }

        private CredentialsType(CredentialsTypeEnum type)
        {
            INTERNAL_ENUM = type;
            // NONE is 0, PLAIN_PASSWORD is 1 and CUSTOM is 2.
            Code = (byte)type;
        }

        /// <summary>
        /// No credentials: the bytes are empty.
        /// </summary>
        public static readonly CredentialsType NONE = new CredentialsType(CredentialsTypeEnum.NONE);

        /// <summary>
        /// A password: the bytes are its UTF-8 encoding.
        /// </summary>
        public static readonly CredentialsType PLAIN_PASSWORD = new CredentialsType(CredentialsTypeEnum.PLAIN_PASSWORD);

        /// <summary>
        /// Bytes in a form of the application's own, read by a custom authenticator.
        /// </summary>
        public static readonly CredentialsType CUSTOM = new CredentialsType(CredentialsTypeEnum.CUSTOM);
    }
}
