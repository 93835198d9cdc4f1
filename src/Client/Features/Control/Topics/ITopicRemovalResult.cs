namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The result of a topic removal.
    /// </summary>
    public interface ITopicRemovalResult
    {
        /// <summary>
        /// Gets the number of topics that were removed.
        /// </summary>
        int RemovedCount { get; }
    }
}
