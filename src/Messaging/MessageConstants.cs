using System.Globalization;

namespace EvteNex.ClientInterface.Messaging
{
    /// <summary>
    ///     Constant values used in the messages.
    /// </summary>
    internal static class MessageConstants
    {
        /// <summary>
        ///     Message delimiter.
        /// </summary>
        public static readonly byte MESSAGE_DELIMITER = 0x00;

        /// <summary>
        ///     Message delimiter character.
        /// </summary>
        public static readonly char MESSAGE_DELIMITER_CHAR = (char)MESSAGE_DELIMITER;

        /// <summary>
        ///     Message delimiter string.
        /// </summary>
        public static readonly string MESSAGE_DELIMITER_STRING = MESSAGE_DELIMITER_CHAR.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        ///     Message delimiter (for display only).
        /// </summary>
        public static readonly string MESSAGE_DELIMITER_DISPLAY = "<MD>";

        /// <summary>
        ///     Record delimiter (for display only).
        /// </summary>
        public static readonly string RECORD_DELIMITER_DISPLAY = "<RD>";

        /// <summary>
        ///     Field delimiter (for display only).
        /// </summary>
        public static readonly string FIELD_DELIMITER_DISPLAY = "<FD>";

        /// <summary>
        ///     Empty field (for display only).
        /// </summary>
        public static readonly string EMPTY_FIELD_DISPLAY = "<EF>";

        /// <summary>
        ///     Record multiple update (for display only).
        /// </summary>
        public static readonly string RECORD_MU_DISPLAY = "<RM>";

        /// <summary>
        ///     Field multiple update (for display only).
        /// </summary>
        public static readonly string FIELD_MU_DISPLAY = "<FM>";
    }
}
