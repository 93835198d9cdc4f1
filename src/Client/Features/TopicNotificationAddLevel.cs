using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.Client.Features
{

    /// <summary>
    /// Defines the topic notification add event levels.
    /// </summary>
    public class TopicNotificationAddLevel : CodeEnum<TopicNotificationAddLevel, string>
    {
        /// <summary>
        /// Each value pairs an enum member with a string code and two flags saying which optional
        /// parts an add notification carries. Codes "0" to "4" follow declaration order.
        /// </summary>
        public enum TopicNotificationAddLevelEnum
        {
            MINIMUM, PROPERTIES, METADATA, FULL, NONE
        }

        /// <summary>
        /// True only for PROPERTIES and FULL.
        /// </summary>
        public bool HasProperties { get; private set; }

        /// <summary>
        /// True only for METADATA and FULL.
        /// </summary>
        public bool HasMetadata { get; private set; }

        /// <summary>
        /// Private, so the five static instances below are the only values. MINIMUM and NONE carry
        /// the same flags and differ only by enum member and code.
        /// </summary>
        private TopicNotificationAddLevel(TopicNotificationAddLevelEnum value, string code, bool properties, bool metadata)
        {
            INTERNAL_ENUM = value;
            Code = code;
            HasProperties = properties;
            HasMetadata = metadata;
        }

        /// <summary>
        /// Returns minimum notification level i.e. event add not elicited.
        /// </summary>
        public static readonly TopicNotificationAddLevel
            MINIMUM = new TopicNotificationAddLevel(TopicNotificationAddLevelEnum.MINIMUM,
            "0",
            false,
            false);

        /// <summary>
        /// Returns notification level including topic suitability and full topic properties.
        /// </summary>
        public static readonly TopicNotificationAddLevel
            PROPERTIES = new TopicNotificationAddLevel(TopicNotificationAddLevelEnum.PROPERTIES,
            "1",
            true,
            false);

        /// <summary>
        /// Returns notification level including topic suitability and encoded topic metadata.
        /// </summary>
        public static readonly TopicNotificationAddLevel
            METADATA = new TopicNotificationAddLevel(TopicNotificationAddLevelEnum.METADATA,
            "2",
            false,
            true);

        /// <summary>
        /// Returns full notification level including topic suitability, full topic properties, and topic metadata.
        /// </summary>
        public static readonly TopicNotificationAddLevel
            FULL = new TopicNotificationAddLevel(TopicNotificationAddLevelEnum.FULL,
            "3",
            true,
            true);

        /// <summary>
        /// Returns an implementation independent NONE value.
        /// </summary>
        public static readonly TopicNotificationAddLevel
            NONE = new TopicNotificationAddLevel(TopicNotificationAddLevelEnum.NONE,
            "4",
            false,
            false);
    }

}
