namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// A metric collector that gathers metrics for the topics matching a topic selector.
    /// Build one with an <see cref="ITopicMetricCollectorBuilder"/>.
    /// </summary>
    public interface ITopicMetricCollector : IMetricCollector
    {
        /// <summary>
        /// Gets the topic selector that selects the topics.
        /// </summary>
        string TopicSelector { get; }

        /// <summary>
        /// Gets whether the metrics are grouped by topic type.
        /// </summary>
        bool GroupsByTopicType { get; }

        /// <summary>
        /// Gets whether the metrics are grouped by topic view.
        /// </summary>
        bool GroupsByTopicView { get; }

        /// <summary>
        /// Gets the number of leading path parts the metrics are grouped by; 0 for none.
        /// </summary>
        int GroupByPathPrefixParts { get; }
    }
}
