namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// DO NOT USE. Internal enumeration of the types of range query. It is sent as one byte, its
    /// underlying value; the members are numbered contiguously from <see cref="VALUES"/> to
    /// <see cref="LATEST_EDITS"/>.
    /// </summary>
    internal enum QueryType : byte
    {
        /// <summary>
        /// The query selects the current values of the events.
        /// </summary>
        VALUES = 0,

        /// <summary>
        /// The query selects the original events and all their edits.
        /// </summary>
        ALL_EDITS = 1,

        /// <summary>
        /// The query selects the original events and their latest edits.
        /// </summary>
        LATEST_EDITS = 2
    }
}
