namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// DO NOT USE. Internal enumeration of the kinds of range bound. It is sent as one byte, its
    /// underlying value, from <see cref="ABSOLUTE_START"/> (0) to <see cref="PREVIOUS_TIME"/>.
    /// </summary>
    internal enum PointType : byte
    {
        /// <summary>
        /// The start of the time series.
        /// </summary>
        ABSOLUTE_START = 0,

        /// <summary>
        /// An absolute sequence number.
        /// </summary>
        ABSOLUTE_SEQUENCE = 1,

        /// <summary>
        /// An absolute time, in milliseconds since the Unix epoch.
        /// </summary>
        ABSOLUTE_TIME = 2,

        /// <summary>
        /// A number of events before the newest event.
        /// </summary>
        OFFSET_SEQUENCE = 3,

        /// <summary>
        /// A duration in milliseconds before the timestamp of the newest event.
        /// </summary>
        OFFSET_TIME = 4,

        /// <summary>
        /// A number of events counted forward from the oldest event.
        /// </summary>
        NEXT_COUNT = 5,

        /// <summary>
        /// A duration in milliseconds counted forward from the oldest event.
        /// </summary>
        NEXT_TIME = 6,

        /// <summary>
        /// A number of events counted backward from the newest event.
        /// </summary>
        PREVIOUS_COUNT = 7,

        /// <summary>
        /// A duration in milliseconds counted backward from the newest event.
        /// </summary>
        PREVIOUS_TIME = 8
    }
}
