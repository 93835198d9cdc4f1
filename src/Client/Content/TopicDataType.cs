using EvteNex.DiffusionCore;
using System;
using System.ComponentModel;

namespace EvteNex.ClientInterface.Client.Content
{

    /// <summary>
    /// Topic data type enumeration.
    /// </summary>
    [Localizable(false)]
    [Obsolete("Since 6.0. Will be removed in a future release.")]
    public class TopicDataType : CodeEnum<TopicDataType, string>
    {
        /// <summary>No topic data type</summary>
        public static readonly TopicDataType NONE = new TopicDataType(TopicDataTypeEnum.NONE, "N", "None");

        /// <summary>Single value data topic.</summary>
        [Obsolete("Since 6.0. Single value topics will be removed in a future release. " +
                  "Use universal topics of types \"STRING\", \"INT64\" or \"DOUBLE\" instead.", false)]
        public static readonly TopicDataType SINGLE_VALUE = new TopicDataType(TopicDataTypeEnum.SINGLE_VALUE, "S", "Single");

        /// <summary>Record topic</summary>
        [Obsolete("Since 6.0. Use the Universal topic type \"JSON\" (recommended) or RECORD_V2 " +
                  "(which is format compatible) instead. This type will be removed in a future release.", false)]
        public static readonly TopicDataType RECORD = new TopicDataType(TopicDataTypeEnum.RECORD, "R", "Record");

        /// <summary>Slave topic</summary>
        public static readonly TopicDataType SLAVE = new TopicDataType(TopicDataTypeEnum.SLAVE, "SD", "Slave");

        /// <summary>Routing topic</summary>
        public static readonly TopicDataType ROUTING = new TopicDataType(TopicDataTypeEnum.ROUTING, "RO", "Routing");

        /// <summary>
        /// Topic data type code.
        /// </summary>
        public String TypeCode { get; set; }

        /// <summary>
        /// Topic data type description.
        /// </summary>
        public String Description { get; set; }

        /// <summary>
        /// Topic data type enum.
        /// </summary>
        public enum TopicDataTypeEnum
        {
            /// <summary>No topic data type.</summary>
            NONE,
            /// <summary>Single value topic data type.</summary>
            [Obsolete("Since 6.0. Single value topics will be removed in a future release. " +
                      "Use universal topics of types \"STRING\", \"INT64\" or \"DOUBLE\" instead.", false)]
            SINGLE_VALUE,
            /// <summary>Record topic data type.</summary>
            [Obsolete("Since 6.0. Use the Universal topic type \"JSON\" (recommended) or " +
                      "RECORD_V2 (which is format compatible) instead. This type will be " +
                      "removed in a future release.", false)]
            RECORD,
            /// <summary>Slave topic data type.</summary>
            SLAVE,
            /// <summary>Routing topic data type.</summary>
            ROUTING
        }

        /// <summary>
        /// The constructor is private, so the static instances are the only values. Their type
        /// codes must stay distinct because GetByTypeCode looks values up by code.
        /// </summary>
        private TopicDataType(TopicDataTypeEnum type, String typeCode, String description)
        {
            // INTERNAL_ENUM ties each instance to its TopicDataTypeEnum member.
            INTERNAL_ENUM = type;
            TypeCode = typeCode;
            // FromCode looks values up by Code, so the type code is also the code.
            Code = typeCode;
            Description = description;
        }

        /// <summary>
        /// Get TopicDataType by its code.
        /// </summary>
        /// <param name="typeCode">topic data type code.</param>
        /// <returns>type of required topic data type.</returns>
        public static TopicDataType GetByTypeCode(String typeCode)
        {
            // Lookup is delegated to CodeEnum.FromCode, which decides what happens for an unknown
            // code.
            return FromCode(typeCode);
        }
    }
}
