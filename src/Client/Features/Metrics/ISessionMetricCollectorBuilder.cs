using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// Builds <see cref="ISessionMetricCollector"/> instances.
    /// </summary>
    public interface ISessionMetricCollectorBuilder : IMetricCollectorBuilder
    {
        /// <summary>
        /// Sets the session properties the metrics are grouped by, replacing any set before.
        /// </summary>
        /// <param name="propertyNames">the property names.</param>
        /// <returns>this builder.</returns>
        ISessionMetricCollectorBuilder GroupByProperties(List<string> propertyNames);

        /// <summary>
        /// Adds a session property the metrics are grouped by.
        /// </summary>
        /// <param name="propertyName">the property name.</param>
        /// <returns>this builder.</returns>
        ISessionMetricCollectorBuilder GroupByProperty(string propertyName);

        /// <summary>
        /// Sets whether metrics of groups that no longer match any session are removed. If not
        /// called, they are kept.
        /// </summary>
        /// <param name="remove">true to remove them.</param>
        /// <returns>this builder.</returns>
        ISessionMetricCollectorBuilder RemoveMetricsWithNoMatches(bool remove);

        /// <summary>
        /// Creates a collector with the settings of this builder.
        /// </summary>
        /// <param name="name">the name of the collector.</param>
        /// <param name="sessionFilter">the session filter that selects the sessions.</param>
        /// <returns>the new collector.</returns>
        ISessionMetricCollector Create(string name, string sessionFilter);
    }
}
