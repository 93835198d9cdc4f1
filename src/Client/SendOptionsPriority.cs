/*
 * Defines three fixed send priorities. Each is a static instance that pairs a private enum member
 * with a byte code: NORMAL is 0, HIGH is 1 and LOW is 2.
 */
using System;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.Client
{
    /// <summary>
    /// The priority for a message send.
    /// </summary>
    [Obsolete(
        "One-way messaging is deprecated in favor of request-response messaging. " +
        "This class will be removed in a future release."
    )]
    public class SendOptionsPriority : ByteCodeEnum<SendOptionsPriority>
    {
        public static readonly SendOptionsPriority NORMAL = new SendOptionsPriority(
            SendOptionsPriorityEnum.NORMAL, 0);
        public static readonly SendOptionsPriority HIGH = new SendOptionsPriority(
            SendOptionsPriorityEnum.HIGH, 1);
        public static readonly SendOptionsPriority LOW = new SendOptionsPriority(
            SendOptionsPriorityEnum.LOW, 2);

        private enum SendOptionsPriorityEnum
        {
            NORMAL,
            HIGH,
            LOW
        }

        /// <summary>
        /// The constructor is private, so code outside the class cannot add priorities. The int
        /// code is narrowed to a byte, which loses nothing for the codes 0 to 2 used here.
        /// </summary>
        private SendOptionsPriority(SendOptionsPriorityEnum priority, int code)
        {
            INTERNAL_ENUM = priority;
            Code = (byte) code;
        }
    }
}
