namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// The settings common to every metric collector.
    /// </summary>
    /// <seealso cref="ISessionMetricCollector"/>
    /// <seealso cref="ITopicMetricCollector"/>
    public interface IMetricCollector
    {
        /// <summary>
        /// Gets the name of the collector.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets whether the collector exports its metrics to Prometheus.
        /// </summary>
        bool ExportsToPrometheus { get; }

        /// <summary>
        /// Gets the largest number of groups the collector keeps; int.MaxValue if unlimited.
        /// </summary>
        int MaximumGroups { get; }
    }
}
