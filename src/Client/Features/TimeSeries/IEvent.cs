namespace EvteNex.ClientInterface.Client.Features.TimeSeries
{
    /// <summary>
    /// A time series event: a value with its metadata. An edit event replaces the value of an
    /// earlier event, the original event.
    /// </summary>
    /// <typeparam name="TValue">The type of the event value.</typeparam>
    public interface IEvent<TValue>
    {
        /// <summary>
        /// Gets the value of the event.
        /// </summary>
        TValue Value { get; }

        /// <summary>
        /// Gets the metadata of the event.
        /// </summary>
        IEventMetadata Metadata { get; }

        /// <summary>
        /// Gets the metadata of the original event. For an event that is not an edit event, this
        /// is the event's own metadata.
        /// </summary>
        IEventMetadata OriginalMetadata { get; }

        /// <summary>
        /// Gets whether the event is an edit of an earlier event.
        /// </summary>
        bool IsEditEvent { get; }

        /// <summary>
        /// Returns an event with the same metadata and a different value.
        /// </summary>
        /// <typeparam name="TNewValue">The type of the new value.</typeparam>
        /// <param name="value">The new value.</param>
        /// <returns>The new event.</returns>
        IEvent<TNewValue> WithValue<TNewValue>(TNewValue value);
    }
}
