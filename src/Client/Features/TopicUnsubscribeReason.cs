using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.Client.Features
{

    /// <summary>
    /// Defines the topic unsubscribe reasons.
    /// </summary>
    public class TopicUnsubscribeReason : ByteCodeEnum<TopicUnsubscribeReason>
    {

        /// <summary>
        /// The byte codes do not follow this enum's order. UNKNOWN is 4 although it is listed last,
        /// and SUBSCRIPTION_REFRESH and STREAM_CHANGE use 240 and 241 rather than the next free
        /// numbers. Never derive a code from an enum ordinal.
        /// </summary>
        private enum TopicUnsubscribeReasonEnum
        {
            REQUESTED, CONTROL, REMOVAL, AUTHORIZATION, SUBSCRIPTION_REFRESH, STREAM_CHANGE, BACK_PRESSURE, BRANCH_MAPPINGS, UNKNOWN
        }

        /// <summary>
        /// Codes are passed as int and narrowed to a byte, so each must lie in 0 to 255. Every code
        /// declared here fits.
        /// </summary>
        private TopicUnsubscribeReason(TopicUnsubscribeReasonEnum reason, int code)
        {
            INTERNAL_ENUM = reason;
            // The byte is the value that identifies the reason; the enum member is only the
            // internal tag.
            Code = (byte)code;
        }

        /// <summary>
        /// Reason for requested unsubscription.
        /// </summary>
        public static readonly TopicUnsubscribeReason
            REQUESTED = new TopicUnsubscribeReason(TopicUnsubscribeReasonEnum.REQUESTED,
            0);

        /// <summary>
        /// Reason for control unsubscription.
        /// </summary>
        public static readonly TopicUnsubscribeReason
            CONTROL = new TopicUnsubscribeReason(TopicUnsubscribeReasonEnum.CONTROL,
            1);

        /// <summary>
        /// Reason for topic removal.
        /// </summary>
        public static readonly TopicUnsubscribeReason
            REMOVAL = new TopicUnsubscribeReason(TopicUnsubscribeReasonEnum.REMOVAL,
            2);

        /// <summary>
        /// Reason for authorization change.
        /// </summary>
        public static readonly TopicUnsubscribeReason
            AUTHORIZATION = new TopicUnsubscribeReason(TopicUnsubscribeReasonEnum.AUTHORIZATION,
            3);

        /// <summary>
        /// Reason for unknown unsubscription.
        /// </summary>
        public static readonly TopicUnsubscribeReason
            UNKNOWN = new TopicUnsubscribeReason(TopicUnsubscribeReasonEnum.UNKNOWN,
            4);

        /// <summary>
        /// Reason for unsubscribing because of back pressure
        /// </summary>
        public static readonly TopicUnsubscribeReason
            BACK_PRESSURE = new TopicUnsubscribeReason(TopicUnsubscribeReasonEnum.BACK_PRESSURE,
            5);

        /// <summary>
        /// Reason for unsubscribing because of alternative client branch mappings
        /// </summary>
        public static readonly TopicUnsubscribeReason
            BRANCH_MAPPINGS = new TopicUnsubscribeReason(TopicUnsubscribeReasonEnum.BRANCH_MAPPINGS,
            6);

        /// <summary>
        /// Reason for unsubscription because of a subscription refresh from the server.
        /// </summary>
        public static readonly TopicUnsubscribeReason SUBSCRIPTION_REFRESH = new TopicUnsubscribeReason(
            TopicUnsubscribeReasonEnum.SUBSCRIPTION_REFRESH, 240);

        /// <summary>
        /// Reason for unsubscription because the stream is being replaced by another stream being subscribed.
        /// </summary>
        public static readonly TopicUnsubscribeReason

            STREAM_CHANGE = new TopicUnsubscribeReason(TopicUnsubscribeReasonEnum.STREAM_CHANGE,
            241);
    }
}
