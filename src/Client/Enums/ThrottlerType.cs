using EvteNex.DiffusionCore;
using System;

namespace EvteNex.ClientInterface.Client.Enums
{
    /// <summary>
    /// A throttler is associated with a per session stream and regulates the rate at which the
    /// network receiver will read from its socket.
    /// </summary>
    [Obsolete("Per-session throttling has been deprecated in favor of " +
        "the new per-topic throttling capabilities provided by topic " +
        "views. This class will be removed in a future release")]
    public class ThrottlerType : ByteCodeEnum<ThrottlerType>
    {
        /// <summary>
        /// Private so that callers can only use the static instances below, never new values.
        /// </summary>
        private enum ThrottlerTypeEnum
        {
            UNTHROTTLED = 0, MESSAGES_PER_SECOND = 1
            , BYTES_PER_SECOND = 2, MESSAGE_INTERVAL = 3
            , BUFFER_INTERVAL = 4
        };

        /// <summary>
        /// The network receiver will not be throttled and will read full blast. The
        /// user has constructed request streams to throttle certain topics.
        /// </summary>
        public static readonly ThrottlerType UNTHROTTLED
            = new ThrottlerType(ThrottlerTypeEnum.UNTHROTTLED, 0);

        /// <summary>
        /// Network receiver will measure rate at which messages are being received and
        /// attempt to keep it within the parameters provided.
        /// </summary>
        public static readonly ThrottlerType MESSAGES_PER_SECOND
            = new ThrottlerType(ThrottlerTypeEnum.MESSAGES_PER_SECOND, 1);

        /// <summary>
        /// Network receiver will measure the rate at which bytes are received and
        /// attempt to keep it within parameters provided.
        /// </summary>
        public static readonly ThrottlerType BYTES_PER_SECOND
            = new ThrottlerType(ThrottlerTypeEnum.BYTES_PER_SECOND, 2);

        /// <summary>
        /// Network receiver will insert delays after messages are processed
        /// separated by an interval specified by the client.
        /// </summary>
        public static readonly ThrottlerType MESSAGE_INTERVAL
            = new ThrottlerType(ThrottlerTypeEnum.MESSAGE_INTERVAL, 3);

        /// <summary>
        /// The network receiver will insert delays into processing if the client
        /// output messages are congested beyond a specified buffer length.
        /// </summary>
        public static readonly ThrottlerType BUFFER_INTERVAL
            = new ThrottlerType(ThrottlerTypeEnum.BUFFER_INTERVAL, 4);

        /// <summary>
        /// The enum member and the wire byte are kept separately; here both run 0 to 4 in the same
        /// order, and changing either one changes what is written or matched.
        /// </summary>
        private ThrottlerType(ThrottlerTypeEnum type, int code)
        {
            INTERNAL_ENUM = type;
            // Codes above 255 would wrap when cast to a byte, so every code must stay within 0 to
            // 255.
            Code = (byte)code;
        }
    }
}
