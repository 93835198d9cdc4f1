namespace EvteNex.ClientInterface.Client.Features.TimeSeries
{
    /// <summary>
    /// The metadata of a time series event.
    /// </summary>
    public interface IEventMetadata
    {
        /// <summary>
        /// Gets the sequence number of the event within the time series.
        /// </summary>
        long Sequence { get; }

        /// <summary>
        /// Gets the time the event was created, in milliseconds since the Unix epoch.
        /// </summary>
        long Timestamp { get; }

        /// <summary>
        /// Gets the principal of the session that created the event.
        /// </summary>
        string Author { get; }
    }
}
