using System;
using EvteNex.DiffusionCore;
using EvteNex.ClientInterface.Client.Features.Control.Topics;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Provides byte conversions for <see cref="NotificationType"/>.
    /// </summary>
    internal static class NotificationTypeConverter
    {
        /// <summary>
        /// Converts the byte value to a <see cref="NotificationType"/>.
        /// </summary>
        /// <param name="value">
        /// The byte value.
        /// </param>
        /// <returns>
        /// A <see cref="NotificationType"/> corresponding to the given byte value.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// If the byte value does not correspond to a notification type code.
        /// </exception>
        public static NotificationType FromByte(byte value)
        {
            // Codes 0 to 3 are accepted and cast directly, so the enum must hold contiguous values
            // in that range.
            if (value > 3)
            {
                throw new ArgumentException(
                    string.Format("Invalid notification type {0}.", value), "value");
            }
            return (NotificationType) value;
        }

        /// <summary>
        /// Converts the <see cref="NotificationType"/> to a corresponding byte value.
        /// </summary>
        /// <param name="type">
        /// The notification type.
        /// </param>
        /// <returns>
        /// The corresponding byte value.
        /// </returns>
        public static byte ToByte(this NotificationType type)
        {
            // Plain cast, so the enum's values must stay within one byte.
            return (byte) type;
        }
    }
}
