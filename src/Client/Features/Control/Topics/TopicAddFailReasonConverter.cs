/*
 * Converts add-topic failure reasons to and from their byte codes, and rejects any byte that
 * matches no declared member.
 */
using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    internal static class TopicAddFailReasonConverter
    {
        private static readonly HashSet<byte> VALUES =
            new HashSet<byte>((byte[])Enum.GetValues(typeof(TopicAddFailReason)));

        public static byte ToByte(this TopicAddFailReason value)
        {
            return (byte)value;
        }

        public static TopicAddFailReason FromByte(byte value)
        {
            // Casting an unknown byte would quietly produce an undeclared enum value, so the byte
            // is checked against VALUES first.
            if (!VALUES.Contains(value))
            {
                throw new ArgumentException(
                    string.Format("Invalid 'add topic' failure reason {0}.", value),
                    "value");
            }

            return (TopicAddFailReason)value;
        }
    }
}
