namespace EvteNex.ClientInterface.Client.Features.TimeSeries
{
    public interface IRangeQuery<TValue> : IQuery<TValue>
    {
        /// <summary>
        ///     Query the Values of a time series, rather than the Edits.
        /// </summary>
        /// <returns></returns>
        IRangeQuery<TValue> ForValues();

        /// <summary>
        ///     Query the edits of a time series, rather than the current values.
        /// </summary>
        /// <returns></returns>
        IRangeQuery<TValue> ForEdits();

        /// <summary>
        ///     Perform a range query on edits.
        /// </summary>
        /// <remarks>
        ///     When used this call returns a range query for edits, starting at the edit (from) and ending at the last edit (to).
        ///     This is a leftover method for backwards compatibility purposes.
        /// </remarks>
        /// <returns>A range query for edits, over the complete edit history.</returns>
        IRangeQuery<TValue> EditRange();

        /// <summary>
        ///     Calls to retrieve the entire edit history of a time series topic.
        /// </summary>
        /// <remarks>
        ///     When used this call returns a range query for edits (as <seealso cref="ForEdits" />) over the entire edit history
        ///     (as <see cref="FromStart" /> and <see cref="ToLast" />).
        /// </remarks>
        /// <returns>A range query for edits, over the complete edit history.</returns>
        IRangeQuery<TValue> AllEdits();

        /// <summary>
        ///     Fetches only the most recent edits of a time series (i.e. the edit that produced the <seealso cref="ForValues">current value</seealso>).
        /// </summary>
        /// <remarks>
        ///     When used this call returns a range query for edits (as <seealso cref="ForEdits" />) starting at the latest edit (as <see cref="FromLast(long)" />).
        /// </remarks>
        /// <returns>A range query for the latest edits.</returns>
        IRangeQuery<TValue> LatestEdits();

        /// <summary>
        ///     Sets the range starting point to be equal to the given event sequence number.
        /// </summary>
        /// <param name="sequence">Reaches back to a given event sequence.</param>
        /// <returns>A range query from the given event number.</returns>
        IRangeQuery<TValue> From(long sequence);

        /// <summary>
        ///     Sets the range starting point to be equal to the given time.
        /// </summary>
        /// <param name="dateTimeOffset">Reaches back to a given time.</param>
        /// <returns>A range query from the given time.</returns>
        IRangeQuery<TValue> From(System.DateTimeOffset dateTimeOffset);

        /// <summary>
        ///     Sets the range starting point to be the start of the event history.
        /// </summary>
        /// <returns>A range query from the beginning of time.</returns>
        IRangeQuery<TValue> FromStart();

        /// <summary>
        ///     Sets the range starting point to be the event at the given offset from the most recent event in the stream,
        ///     plus one.
        /// </summary>
        /// <param name="count">Reaches back a given number of events.</param>
        /// <returns>A range query starting after the given number of events.</returns>
        IRangeQuery<TValue> FromLast(long count);

        /// <summary>
        ///     Sets the range starting point to be equal to the timeSpan before the current time.
        /// </summary>
        /// <param name="timeSpan">Reaches back a given length of time.</param>
        /// <returns>A range query starting after the given time.</returns>
        IRangeQuery<TValue> FromLast(System.TimeSpan timeSpan);

        /// <summary>
        ///     Sets the range starting point to be equal to the time, in milliseconds, before the current time.
        /// </summary>
        /// <param name="milliseconds">Reaches back a given number of milliseconds.</param>
        /// <returns>A range query starting after the given amount of time.</returns>
        IRangeQuery<TValue> FromLastMilliseconds(long milliseconds);

        /// <summary>
        ///     Sets the range endpoint to be equal to the given event sequence number.
        /// </summary>
        /// <param name="sequence">Ends the query at a given event sequence.</param>
        /// <returns>A range query up to the given event number.</returns>
        IRangeQuery<TValue> To(long sequence);

        /// <summary>
        ///     Sets the range endpoint to be equal to the given time.
        /// </summary>
        /// <param name="dateTimeOffset">Ends the query at a given time.</param>
        /// <returns>A range query up to the given time.</returns>
        IRangeQuery<TValue> To(System.DateTimeOffset dateTimeOffset);

        /// <summary>
        ///     Sets the range endpoint to be equal to the start of time.
        /// </summary>
        /// <returns>A range query up until the beginning of time.</returns>
        IRangeQuery<TValue> ToStart();

        /// <summary>
        ///     Sets the range endpoint to be equal to the event at the given offset from the range starting point.
        /// </summary>
        /// <param name="count">Plays forward a given number of events.</param>
        /// <returns>A range query up until the given numbers of events into the future.</returns>
        IRangeQuery<TValue> Next(long count);

        /// <summary>
        ///     Sets the range endpoint to be equal to the timeSpan after the current time.
        /// </summary>
        /// <param name="timeSpan">Plays forward a given length of time.</param>
        /// <returns>A range query up until the given time into the future.</returns>
        IRangeQuery<TValue> Next(System.TimeSpan timeSpan);

        /// <summary>
        ///     Sets the range endpoint to be equal to the time, in milliseconds, after the current time.
        /// </summary>
        /// <param name="milliseconds">Plays forward a given number of milliseconds.</param>
        /// <returns>A range query up until the given amount of time into the future.</returns>
        IRangeQuery<TValue> NextMilliseconds(long milliseconds);

        /// <summary>
        ///     Sets the range starting point to be equal to the given number of events before the range endpoint.
        /// </summary>
        /// <param name="count">Plays backward a given number of events.</param>
        /// <returns>A range query starting a given number of events before its ending point.</returns>
        IRangeQuery<TValue> Previous(long count);

        /// <summary>
        ///     Sets the range starting point to be equal to the timeSpan before the range endpoint.
        /// </summary>
        /// <param name="timeSpan">Plays backward a given length of time.</param>
        /// <returns>A range query starting a given amount of time before its ending point.</returns>
        IRangeQuery<TValue> Previous(System.TimeSpan timeSpan);

        /// <summary>
        ///     Sets the range starting point to be equal to the number of milliseconds before the range endpoint.
        /// </summary>
        /// <param name="milliseconds">Plays backward a given number of milliseconds.</param>
        /// <returns>A range query starting after a given number of milliseconds before its ending point.</returns>
        IRangeQuery<TValue> PreviousMilliseconds(long milliseconds);

        /// <summary>
        ///     Sets the range endpoint to be equal to the given event index from the most recent event in the stream,
        ///     minus one.
        /// </summary>
        /// <param name="count">Plays backward a given number of events into the past, starting at the most recent event.</param>
        /// <returns>A range query ending until a given number of events.</returns>
        IRangeQuery<TValue> UntilLast(long count);

        /// <summary>
        ///     Sets the range ending point to be equal to the timeSpan before the current time.
        /// </summary>
        /// <param name="timeSpan">Plays backward a given length of time into the past, starting at the most recent event.</param>
        /// <returns>A range query ending until a given period of time ago.</returns>
        IRangeQuery<TValue> UntilLast(System.TimeSpan timeSpan);

        /// <summary>
        ///     Sets the range ending point to be equal to the time, in milliseconds, before the current time.
        /// </summary>
        /// <param name="milliseconds">Plays backward a given number of milliseconds into the past, starting at the most recent event.</param>
        /// <returns>A range query ending until a given number of milliseconds ago.</returns>
        IRangeQuery<TValue> UntilLastMilliseconds(long milliseconds);

        /// <summary>
        ///     Sets the range size limit to override the server-enforced limit for time-series fetches.
        /// </summary>
        /// <param name="count">The maximum number of events.</param>
        /// <returns>A range query limited to the given number of events.</returns>
        IRangeQuery<TValue> Limit(long count);

        /// <summary>
        ///     Syntactic sugar function that converts the message type.
        /// </summary>
        /// <remarks>
        ///     The query obtained from <see cref="ITimeSeries.RangeQuery"/> returns
        ///     <see cref="EvteNex.ClientInterface.Data.IBytes"/> values.
        ///     This method allows to retrieve another type.
        /// </remarks>
        /// <typeparam name="TNewValue">The desired target type.</typeparam>
        /// <returns>The same range query, but values and edits will be returned in the given type.</returns>
        IRangeQuery<TNewValue> As<TNewValue>();
    }
}
