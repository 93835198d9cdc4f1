using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Client.Features.TimeSeries
{
    /// <summary>
    ///     The TimeSeries Feature is used to interact with such time-series event stream topics.
    /// </summary>
    public interface ITimeSeries : IFeature
    {
        /// <summary>
        ///     Append an event to a time-series event stream topic.
        /// </summary>
        /// <remarks>
        ///     Appended events are serialised according to the topic schema.
        ///     Serialisation uses the type of the <paramref name="value" /> given to this method.
        ///     Be careful to avoid mixing up serialisation types for the same topic.
        /// </remarks>
        /// <typeparam name="TValue">The event value data type; the type of the value parameter.</typeparam>
        /// <param name="topicPath">The path to the time-series event stream topic.</param>
        /// <param name="value">The event value.</param>
        /// <returns>
        ///     A task that will give you the information about the event after it has been successfully appended.
        ///     If the task fails, it will throw a <see cref="TimeSeriesException{FailureReason}" />.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     if <paramref name="topicPath" /> is null.
        ///     OR
        ///     if <paramref name="value" /> is null.
        /// </exception>
        /// <exception cref="ArgumentException">if <paramref name="topicPath" /> is empty.</exception>
        /// <exception cref="TopicNotFoundReportException">if the given topic does not exist.</exception>
        /// <exception cref="TimeSeriesException{FailureReason}">
        ///     is the event could not be appended for any reason.
        ///     See <see cref="FailureReason" /> for reasons. See
        ///     <see cref="TimeSeriesException{FailureReason}.ErrorReport" /> for any details.
        /// </exception>
        Task<IEventMetadata> AppendAsync<TValue>(string topicPath, TValue value);

        /// <summary>
        ///     Append an event to a time-series event stream topic. This method.
        /// </summary>
        /// <remarks>
        ///     Appended events are serialised according to the topic schema.
        ///     Serialisation uses the type of the <paramref name="value" /> given to this method.
        ///     Be careful to avoid mixing up serialisation types for the same topic.
        /// </remarks>
        /// <typeparam name="TValue">The event value data type; the type of the value parameter.</typeparam>
        /// <param name="topicPath">The path to the time-series event stream topic.</param>
        /// <param name="value">The event value.</param>
        /// <param name="cancellationToken">A cancellation token.</param>
        /// <returns>
        ///     A task that will give you the information about the event after it has been successfully appended.
        ///     If the task fails, it will throw a <see cref="TimeSeriesException{FailureReason}" />.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     if <paramref name="topicPath" /> is null.
        ///     OR
        ///     if <paramref name="value" /> is null.
        /// </exception>
        /// <exception cref="ArgumentException">if <paramref name="topicPath" /> is empty.</exception>
        /// <exception cref="TopicNotFoundReportException">if the given topic does not exist.</exception>
        /// <exception cref="TimeSeriesException{FailureReason}">
        ///     is the event could not be appended for any reason.
        ///     See <see cref="FailureReason" /> for reasons. See
        ///     <see cref="TimeSeriesException{FailureReason}.ErrorReport" /> for any details.
        /// </exception>
        Task<IEventMetadata> AppendAsync<TValue>(string topicPath, TValue value, CancellationToken cancellationToken);

        /// <summary>
        ///     Append an event to a time-series event stream topic.
        /// </summary>
        /// <remarks>
        ///     Appended events are serialised according to the topic schema.
        ///     Serialisation uses the type of the <paramref name="value" /> given to this method.
        ///     Be careful to avoid mixing up serialisation types for the same topic.
        /// </remarks>
        /// <typeparam name="TValue">The event value data type; the type of the value parameter.</typeparam>
        /// <param name="topicPath">The path to the time-series event stream topic.</param>
        /// <param name="value">The event value.</param>
        /// <param name="timestamp">The time stamp to be used for the event.</param>
        /// <returns>
        ///     A task that will give you the information about the event after it has been successfully appended.
        ///     If the task fails, it will throw a <see cref="TimeSeriesException{FailureReason}" />.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     if <paramref name="topicPath" /> is null.
        ///     OR
        ///     if <paramref name="value" /> is null.
        /// </exception>
        /// <exception cref="ArgumentException">if <paramref name="topicPath" /> is empty.</exception>
        /// <exception cref="TopicNotFoundReportException">if the given topic does not exist.</exception>
        /// <exception cref="TimeSeriesException{FailureReason}">
        ///     is the event could not be appended for any reason.
        ///     See <see cref="FailureReason" /> for reasons. See
        ///     <see cref="TimeSeriesException{FailureReason}.ErrorReport" /> for any details.
        /// </exception>
        Task<IEventMetadata> AppendAsync<TValue>(string topicPath, TValue value, DateTimeOffset timestamp);

        /// <summary>
        ///     Append an event to a time-series event stream topic.
        /// </summary>
        /// <remarks>
        ///     Appended events are serialised according to the topic schema.
        ///     Serialisation uses the type of the <paramref name="value" /> given to this method.
        ///     Be careful to avoid mixing up serialisation types for the same topic.
        /// </remarks>
        /// <typeparam name="TValue">The event value data type; the type of the value parameter.</typeparam>
        /// <param name="topicPath">The path to the time-series event stream topic.</param>
        /// <param name="value">The event value.</param>
        /// <param name="timestamp">The time stamp to be used for the event.</param>
        /// <param name="cancellationToken">The cancellation token to cancel the operation.</param>
        /// <returns>
        ///     A task that will give you the information about the event after it has been successfully appended.
        ///     If the task fails, it will throw a <see cref="TimeSeriesException{FailureReason}" />.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     if <paramref name="topicPath" /> is null.
        ///     OR
        ///     if <paramref name="value" /> is null.
        /// </exception>
        /// <exception cref="ArgumentException">if <paramref name="topicPath" /> is empty.</exception>
        /// <exception cref="TopicNotFoundReportException">if the given topic does not exist.</exception>
        /// <exception cref="TimeSeriesException{FailureReason}">
        ///     is the event could not be appended for any reason.
        ///     See <see cref="FailureReason" /> for reasons. See
        ///     <see cref="TimeSeriesException{FailureReason}.ErrorReport" /> for any details.
        /// </exception>
        Task<IEventMetadata> AppendAsync<TValue>(
            string topicPath, TValue value, DateTimeOffset timestamp, CancellationToken cancellationToken);

        /// <summary>
        ///     Edit an event in a time-series event stream topic.
        ///     The result of the edit is determined by topic specific callback code.
        ///     By default the edit is rejected, but it could depend on the value and the previous sequence number.
        /// </summary>
        /// <remarks>
        ///     This method allows you to supply the serialisation type as a parameter. This has the benefit of being able to
        ///     choose the serialisation
        ///     which will determine the data type of the value and potentially of the whole history of edits. (Whichever type is
        ///     produced when folding a history of edits starting from a serialised value.)
        ///     However it also has the risk of failure in case the type does not match the expected type.
        /// </remarks>
        /// <typeparam name="TValue">The event value data type; the type of the value parameter.</typeparam>
        /// <param name="topicPath">The path to the time-series event stream topic.</param>
        /// <param name="originalSequence">The sequence number of the event that this value replaces. A number less than 1</param>
        /// <param name="value">The event value.</param>
        /// <returns>
        ///     A task that will give you the information about the event after it has been successfully appended.
        ///     If the task fails, it will throw a <see cref="TimeSeriesException{FailureReason}" />.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     if <paramref name="topicPath" /> is null
        ///     OR
        ///     if <paramref name="value" /> is null
        /// </exception>
        /// <exception cref="ArgumentException">if <paramref name="originalSequence" /> is less than 1</exception>
        /// <exception cref="ArgumentException">if <paramref name="topicPath" /> is empty</exception>
        /// <exception cref="TopicNotFoundReportException">if the given topic does not exist</exception>
        /// <exception cref="TimeSeriesException{FailureReason}">
        ///     is the event could not be appended for any reason.
        ///     See <see cref="FailureReason" /> for reasons. See
        ///     <see cref="TimeSeriesException{FailureReason}.ErrorReport" /> for any details.
        /// </exception>
        Task<IEventMetadata> EditAsync<TValue>(string topicPath, long originalSequence, TValue value);

        /// <summary>
        ///     Edit an event in a time-series event stream topic.
        ///     The result of the edit is determined by topic specific callback code.
        ///     By default the edit is rejected, but it could depend on the value and the previous sequence number.
        /// </summary>
        /// <remarks>
        ///     This method allows you to supply the serialisation type as a parameter. This has the benefit of being able to
        ///     choose the serialisation
        ///     which will determine the data type of the value and potentially of the whole history of edits. (Whichever type is
        ///     produced when folding a history of edits starting from a serialised value.)
        ///     However it also has the risk of failure in case the type does not match the expected type.
        /// </remarks>
        /// <typeparam name="TValue">The event value data type; the type of the value parameter.</typeparam>
        /// <param name="topicPath">The path to the time-series event stream topic.</param>
        /// <param name="originalSequence">The sequence number of the event that this value replaces. A number less than 1</param>
        /// <param name="value">The event value.</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>
        ///     A task that will give you the information about the event after it has been successfully appended.
        ///     If the task fails, it will throw a <see cref="TimeSeriesException{FailureReason}" />.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     if <paramref name="topicPath" /> is null
        ///     OR
        ///     if <paramref name="value" /> is null
        /// </exception>
        /// <exception cref="ArgumentException">if <paramref name="originalSequence" /> is less than 1</exception>
        /// <exception cref="ArgumentException">if <paramref name="topicPath" /> is empty</exception>
        /// <exception cref="TopicNotFoundReportException">if the given topic does not exist</exception>
        /// <exception cref="TimeSeriesException{FailureReason}">
        ///     is the event could not be appended for any reason.
        ///     See <see cref="FailureReason" /> for reasons. See
        ///     <see cref="TimeSeriesException{FailureReason}.ErrorReport" /> for any details.
        /// </exception>
        Task<IEventMetadata> EditAsync<TValue>(
            string topicPath, long originalSequence, TValue value, CancellationToken cancellationToken);

        /// <summary>
        ///     Query a range of events in a time-series event stream
        /// </summary>
        /// <remarks>
        ///     By default the returned range is the range of values of the time series for the complete value
        ///     history.
        ///     Options are available to move this window around the time series by event index or time, to fetch the
        ///     complete edit history, and to choose the direction of the range.
        /// </remarks>
        /// <seealso cref="IRangeQuery{TValue}" />
        IRangeQuery<IBytes> RangeQuery { get; }
    }

    /// <summary>
    ///     An enumeration of time series event stream structures.
    /// </summary>
    public enum StreamStructure
    {
        /// <summary>
        ///     Structure for event statistics of a shared event stream.
        /// </summary>
        /// <remarks>
        ///     Indicates that the statistics will be structured as: [Locator, EventSequence, NumberOfEditedEvents,
        ///     LastValueTimeMs,FirstValueTimeMs, DeclaredEventCount, LastValuePublishingSession, TimeSeriesType].
        /// </remarks>
        VALUE_EVENT_STREAM,

        /// <summary>
        ///     Structure for event statistics of a shared event editing stream.
        /// </summary>
        /// <remarks>
        ///     Indicates that the statistics will be structured as: [Locator, EventSequence, NumberOfEditedEvents,
        ///     LastEditTimeMs,FirstEditTimeMs, DeclaredEventCount, LastEditingSession, TimeSeriesType, HistoryType].
        /// </remarks>
        EDIT_EVENT_STREAM
    }
}
