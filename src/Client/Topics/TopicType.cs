namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    ///     The set of possible topic types.
    /// </summary>
    public enum TopicType : byte
    {
        /// <summary>
        ///     The type of a topic whose content is made of records of string fields, described by
        ///     metadata.
        /// </summary>
        [System.Obsolete("Since 6.0. Use the Universal topic type \"JSON\" (recommended) or RECORD_V2 " +
            "(which is format compatible) instead. This type will be removed in a future release.", false)]
        RECORD = 2,

        /// <summary>
        ///     The type of a topic containing unprotected binary data. Messages sent to this topic
        ///     are binary.
        /// </summary>
        BINARY = 14,

        /// <summary>
        ///     The type of a topic containing JSON encoded values.
        /// </summary>
        JSON = 15,

        /// <summary>
        ///     The type of a time-series event stream topic.
        /// </summary>
        TIME_SERIES = 16,

        /// <summary>
        ///     The type of a topic containing UTF-8 strings.
        /// </summary>
        STRING = 17,

        /// <summary>
        ///     The type of a topic containing signed 64-bit integers.
        /// </summary>
        INT64 = 18,

        /// <summary>
        ///     The type of a topic containing IEEE 754 double-precision floats.
        /// </summary>
        DOUBLE = 19,

        /// <summary>
        ///     The type of a topic containing structured records.
        /// </summary>
        RECORD_V2 = 20,

        /// <summary>
        ///     Unknown topic type.
        /// </summary>
        UNKNOWN = 21
    }
}
