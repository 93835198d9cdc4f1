namespace EvteNex.ClientInterface.Client.Features.TimeSeries
{
    /// <summary>
    /// The range that the range methods of a range query change.
    /// </summary>
    internal enum RangeQueryMode
    {
        /// <summary>
        /// The range methods change the view range.
        /// </summary>
        VIEW_RANGE,

        /// <summary>
        /// The range methods change the edit range.
        /// </summary>
        EDIT_RANGE
    }
}
