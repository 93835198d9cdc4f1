using System;
using System.Collections.Generic;
using EvteNex.DiffusionCore;


namespace EvteNex.ClientInterface.Client.Types {

    /// <summary>
    /// The type of operation used to create an update to a topic.
    /// </summary>
    public class TopicUpdateType : AdvancedEnum<TopicUpdateType> {

        /// <summary>An enumeration describing the topic update type.</summary>
        enum TopicUpdateTypeEnum {
            /// <summary>
            /// A complete update - overrides existing content.
            /// Supported by all topic types
            /// </summary>
            SNAPSHOT,
            /// <summary>
            /// A partial update - adds to existing content.
            /// </summary>
            DELTA
        }


        /// <summary>
        /// Type of update - snapshot or delta
        /// </summary>
        public static readonly TopicUpdateType SNAPSHOT = new TopicUpdateType(TopicUpdateTypeEnum.SNAPSHOT, 0);


        /// <summary>
        /// Type of update - snapshot or delta
        /// </summary>
        public static readonly TopicUpdateType DELTA = new TopicUpdateType(TopicUpdateTypeEnum.DELTA, 1);


        /// <summary>
        /// The byte code for this topic update type
        /// </summary>
        public byte Code {
            get;
            private set;
        }


        /// <summary>
        /// Create a new TopicUpdateType with the given information type and byte code.
        /// The byte code is for internal communication only.
        /// </summary>
        private TopicUpdateType(TopicUpdateTypeEnum type, int code)
            : base() {
            // Codes start at 0 here, unlike DeliveryType, whose codes start at 1.
            this.INTERNAL_ENUM = type;
            this.Code = (byte)code;
        }


        /// <summary>
        /// Returns TopicUpdateType for a given byte code
        /// </summary>
        /// <param name="code">The topic type byte code</param>
        public static TopicUpdateType FromCode(byte code) {
            // The lookup table is built on first use, so FromCode needs no separate start-up call.
            Initialise();
            // An unknown code throws KeyNotFoundException instead of returning null.
            return theCodeToEnum[code];
        }


        /// <summary>
        /// Initialises the lookup from byte code to topic update type
        /// </summary>
        public static void Initialise() {
            // The null check is not synchronised; two threads arriving at once can both build the
            // table, but each one only publishes a table that is already filled.
            if (theCodeToEnum == null) {
                var table = new Dictionary<byte, TopicUpdateType>();
                foreach (var i in TopicUpdateType.Values()) {
                    // Add throws if two instances share a code, so each code must be unique.
                    table.Add(i.Code, i);
                }
                theCodeToEnum = table;
            }
        }


        static Dictionary<byte, TopicUpdateType> theCodeToEnum;
    }
}
