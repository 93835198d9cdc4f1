namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using DiffusionCore;

    /// <summary>
    /// Error state when attempting to update a topic via the TopicControl API.
    /// </summary>
    public class TopicSourceErrorDetails : ByteCodeEnum<TopicSourceErrorDetails>
    {
        /// <summary>
        /// TopicSourceErrorDetails enumerates the different error state identifiers
        /// </summary>
        private enum TopicSourceErrorDetailsEnum
        {
            /// <summary>
            /// Indicates: Send word failed.
            /// </summary>
            SEND_FAILURE,
            /// <summary>
            /// Indicates: Invalid topic path.
            /// </summary>
            INVALID_TOPIC,
            /// <summary>
            /// Indicates: Invalid content.
            /// </summary>
            INVALID_CONTENT,
            /// <summary>
            /// Indicates: Invalid updater.
            /// </summary>
            INVALID_UPDATER,
            /// <summary>
            /// Indicates: Topic doesn't exist on the server.
            /// </summary>
            TOPIC_DOES_NOT_EXIST
        }

        /// <summary>
        /// error state send failure
        /// </summary>
        public static TopicSourceErrorDetails SEND_FAILURE = new TopicSourceErrorDetails(TopicSourceErrorDetailsEnum.SEND_FAILURE, 0);
        /// <summary>
        /// error state invalid topic
        /// </summary>
        public static TopicSourceErrorDetails INVALID_TOPIC = new TopicSourceErrorDetails(TopicSourceErrorDetailsEnum.INVALID_TOPIC, 1);
        /// <summary>
        /// error state invalid content
        /// </summary>
        public static TopicSourceErrorDetails INVALID_CONTENT = new TopicSourceErrorDetails(TopicSourceErrorDetailsEnum.INVALID_CONTENT, 2);
        /// <summary>
        /// error state invalid updater
        /// </summary>
        public static TopicSourceErrorDetails INVALID_UPDATER = new TopicSourceErrorDetails(TopicSourceErrorDetailsEnum.INVALID_UPDATER, 3);
        /// <summary>
        /// error state topic does not exist
        /// </summary>
        public static TopicSourceErrorDetails TOPIC_DOES_NOT_EXIST = new TopicSourceErrorDetails(TopicSourceErrorDetailsEnum.TOPIC_DOES_NOT_EXIST, 4);

        /// <summary>
        /// Private constructor
        /// </summary>
        /// <param name="type">error type</param>
        /// <param name="code">corresponding error code</param>
        private TopicSourceErrorDetails(TopicSourceErrorDetailsEnum type, int code)
        {
            // Each instance pairs a private enum member with the byte code used on the wire. For
            // example, TOPIC_DOES_NOT_EXIST carries code 4.
            INTERNAL_ENUM = type;
            // Codes run from 0 to 4, so the cast to byte loses nothing. Any new code must stay
            // within 0 to 255.
            Code = (byte)code;
        }
    }
}
