namespace EvteNex.ClientInterface.Client.Content
{
    using System;
    using EvteNex.DiffusionCore;

    /// <summary>
    /// Content encoding options.
    /// NOTE: In 5.10 and over the majority of encoding types are not supported.
    ///       Their use will not cause an error, but should they be accidentally
    ///       used they will have no effect.  NONE and COMPRESSED are currently
    ///       the only supported option.
    /// </summary>
    [Obsolete("Deprecated since 5.7. In future releases encoding will no longer be an attribute of Content, therefore this facility should no longer be used.", error: false)]
    public class ContentEncoding : ByteCodeEnum<ContentEncoding>
    {
        /// <summary>
        /// Defines an internal enumeration for each of the Content Encoding values.
        /// </summary>
        private enum ContentEncodingEnum
        {
            NONE,
            ENCRYPTED,
            COMPRESSED
        }

        /// <summary>
        /// Code is stored as a single byte, so the values given here must fit in 0 to 255.
        /// </summary>
        private ContentEncoding(ContentEncodingEnum type, int code)
        {
            INTERNAL_ENUM = type;
            Code = (byte)code;
        }

        /// <summary>
        /// No encoding.
        /// </summary>
        [Obsolete("Deprecated since 5.7. In future releases encoding will no longer be an attribute of Content, therefore this facility should no longer be used.", error: false)]
        public static readonly ContentEncoding NONE = new ContentEncoding(ContentEncodingEnum.NONE, 0);

        /// <summary>
        /// NOTE: unavailable in 5.10
        /// Public-key integrated encrypted values
        /// </summary>
        [Obsolete("Deprecated since 5.7. In future releases encoding will no longer be an attribute of Content, therefore this facility should no longer be used.", error: false)]
        public static readonly ContentEncoding ENCRYPTED = new ContentEncoding(ContentEncodingEnum.ENCRYPTED, 1);

        /// <summary>
        /// NOTE: unavailable in 5.10
        /// Integrated compressed values
        /// </summary>
        [Obsolete("Deprecated since 5.7. In future releases encoding will no longer be an attribute of Content, therefore this facility should no longer be used.", error: false)]
        public static readonly ContentEncoding COMPRESSED = new ContentEncoding(ContentEncodingEnum.COMPRESSED, 2);
    }
}
