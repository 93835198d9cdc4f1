using System;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Topics;

namespace EvteNex.ClientInterface.Topics.Notifications
{
    /// <summary>
    /// Toolkit for converting notification types to and from bytes.
    /// </summary>
    ///
    /// <since>5.5</since>
    internal static class NotificationTypeConverter
    {
        /// <summary>
        /// Return the notification type corresponding to the byte.
        /// </summary>
        ///
        /// <param name="value">
        /// The byte value received
        /// </param>
        ///
        /// <exception cref="ArgumentException">
        /// If the value is not a valid notification type.
        /// </exception>
        ///
        /// <since>5.5</since>
        public static NotificationType FromByte(byte value)
        {
            // Only 0 to 3 map to notification types. Any higher byte is rejected rather than cast
            // to an undefined enum value.
            if (value > 3)
            {
                throw new ArgumentException($"Invalid notification type {value}.", nameof(value));
            }

            return (NotificationType)value;
        }

        /// <summary>
        /// Returns the byte corresponding to the notification type.
        /// </summary>
        ///
        /// <param name="type">The notification type received</param>
        ///
        /// <since>5.5</since>
        public static byte ToByte(this NotificationType type)
        {
            // The inverse of FromByte. It assumes that every defined NotificationType value is
            // within 0 to 3.
            return (byte)type;
        }
    }
}
