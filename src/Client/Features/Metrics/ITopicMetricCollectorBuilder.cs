namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// Builds <see cref="ITopicMetricCollector"/> instances.
    /// </summary>
    public interface ITopicMetricCollectorBuilder : IMetricCollectorBuilder
    {
        /// <summary>
        /// Sets whether the metrics are grouped by topic type. If not called, they are not.
        /// </summary>
        /// <param name="groupByTopicType">true to group by topic type.</param>
        /// <returns>this builder.</returns>
        ITopicMetricCollectorBuilder GroupByTopicType(bool groupByTopicType);

        /// <summary>
        /// Sets whether the metrics are grouped by topic view. If not called, they are not.
        /// </summary>
        /// <param name="groupByTopicView">true to group by topic view.</param>
        /// <returns>this builder.</returns>
        ITopicMetricCollectorBuilder GroupByTopicView(bool groupByTopicView);

        /// <summary>
        /// Sets the number of leading path parts the metrics are grouped by. If not called, 0.
        /// </summary>
        /// <param name="parts">the number of parts; a negative number is refused when the
        /// collector is created.</param>
        /// <returns>this builder.</returns>
        ITopicMetricCollectorBuilder GroupByPathPrefixParts(int parts);

        /// <summary>
        /// Creates a collector with the settings of this builder.
        /// </summary>
        /// <param name="name">the name of the collector.</param>
        /// <param name="topicSelector">the topic selector that selects the topics.</param>
        /// <returns>the new collector.</returns>
        /// <exception cref="Client.Topics.TopicSelectorFormatException">if the topic selector is
        /// invalid.</exception>
        ITopicMetricCollector Create(string name, string topicSelector);
    }
}
