namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The result of subscribing or unsubscribing the sessions that match a session filter.
    /// </summary>
    public interface ISubscriptionByFilterResult
    {
        /// <summary>
        /// Gets the number of sessions that the filter selected.
        /// </summary>
        int NumberSelected { get; }
    }
}
