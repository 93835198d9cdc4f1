using System;
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// Convert between <see cref="TopicType"/> and byte.
    /// </summary>
    internal static class TopicTypeConverter
    {
        /// <summary>
        /// The available topic type values.
        /// </summary>
        private static readonly HashSet<byte> VALUES = new HashSet<byte>((byte[]) Enum.GetValues(typeof(TopicType)));

        /// <summary>
        /// The text representation of the topic types.
        /// </summary>
        private static readonly Dictionary<TopicType, string> NAMES = new Dictionary<TopicType, string>
        {
            { TopicType.UNKNOWN, "UNKNOWN" },
            { TopicType.TIME_SERIES, "TIME_SERIES" },
            { TopicType.STRING, "STRING" },
            { TopicType.RECORD_V2, "RECORD_V2" },
            { TopicType.JSON, "JSON" },
            { TopicType.INT64, "INT64" },
            { TopicType.DOUBLE, "DOUBLE" },
            { TopicType.BINARY, "BINARY" }
        };

        /// <summary>
        /// All recognised types.
        /// </summary>
        public static IEnumerable<TopicType> Types => NAMES.Keys;

        /// <summary>
        /// Obtain a string version of a <see cref="TopicType"/>.
        /// </summary>
        /// <param name="topicType">The topic type to be converted.</param>
        /// <returns>The name, if any, of the specified topic type.</returns>
        public static string GetName(this TopicType topicType)
        {
            // A type that is a declared enum value but has no entry in the names table, or any
            // cast byte outside the enum, is reported as UNKNOWN rather than by its enum name.
            string result;
            if (!NAMES.TryGetValue(topicType, out result))
            {
                result = "UNKNOWN";
            }
            return result;
        }

        /// <summary>
        /// Obtain the byte code for a given <see cref="TopicType"/>.
        /// </summary>
        /// <param name="value">The type.</param>
        /// <returns>The equivalent <see cref="byte"/>. </returns>
        public static byte ToByte(this TopicType value)
        {
            // Plain cast, so the byte code is the enum's underlying value; changing the enum
            // values changes the wire codes.
            return (byte) value;
        }

        /// <summary>
        /// Obtain a <see cref="TopicType"/> from its byte code.
        /// </summary>
        /// <param name="value">The byte code.</param>
        /// <returns>The corresponding <see cref="TopicType"/>.
        /// Returns <see cref="TopicType.UNKNOWN"/> if no type is defined with
        /// the given code value.
        /// </returns>
        public static TopicType FromByte(byte value)
        {
            // Only codes declared in the enum are cast back; any other byte maps to UNKNOWN
            // instead of producing an undefined enum value.
            return VALUES.Contains(value) ? (TopicType) value : TopicType.UNKNOWN;
        }
    }
}
