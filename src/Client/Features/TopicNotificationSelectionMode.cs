using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.Client.Features
{

    /// <summary>
    /// Defines the modes with which topic notification attachment may be selected/de-selected/defaulted/cleared.
    /// </summary>
    public class TopicNotificationSelectionMode : CodeEnum<TopicNotificationSelectionMode, string>
    {
        /// <summary>
        /// Each mode maps to a one-letter code. The four codes must stay distinct: REMOVE uses "D"
        /// because "R" is taken by REPLACE.
        /// </summary>
        public enum TopicNotificationSelectionModeEnum
        {
            ADD, REPLACE, REMOVE, CLEAR
        }

        /// <summary>
        /// Private, so ADD, REPLACE, REMOVE and CLEAR are the only instances. Code is the value
        /// that identifies each mode.
        /// </summary>
        private TopicNotificationSelectionMode(TopicNotificationSelectionModeEnum value, string code)
        {
            INTERNAL_ENUM = value;
            Code = code;
        }

        /// <summary>
        /// Returns add notification service mode.
        /// </summary>
        public static readonly TopicNotificationSelectionMode
            ADD = new TopicNotificationSelectionMode(TopicNotificationSelectionModeEnum.ADD,
            "A");

        /// <summary>
        /// Returns replace notification service mode.
        /// </summary>
        public static readonly TopicNotificationSelectionMode
            REPLACE = new TopicNotificationSelectionMode(TopicNotificationSelectionModeEnum.REPLACE,
            "R");

        /// <summary>
        /// Returns remove notification service mode.
        /// </summary>
        public static readonly TopicNotificationSelectionMode
            REMOVE = new TopicNotificationSelectionMode(TopicNotificationSelectionModeEnum.REMOVE,
            "D");

        /// <summary>
        /// Returns clear notification service mode.
        /// </summary>
        public static readonly TopicNotificationSelectionMode
            CLEAR = new TopicNotificationSelectionMode(TopicNotificationSelectionModeEnum.CLEAR,
            "X");
    }
}
