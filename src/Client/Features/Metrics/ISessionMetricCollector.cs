using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// A metric collector that gathers metrics for the sessions matching a session filter.
    /// Build one with an <see cref="ISessionMetricCollectorBuilder"/>.
    /// </summary>
    public interface ISessionMetricCollector : IMetricCollector
    {
        /// <summary>
        /// Gets the session filter that selects the sessions.
        /// </summary>
        string SessionFilter { get; }

        /// <summary>
        /// Gets the names of the session properties the metrics are grouped by, in order.
        /// </summary>
        List<string> GroupByProperties { get; }

        /// <summary>
        /// Gets whether metrics of groups that no longer match any session are removed.
        /// </summary>
        bool RemovesMetricsWithNoMatches { get; }
    }
}
