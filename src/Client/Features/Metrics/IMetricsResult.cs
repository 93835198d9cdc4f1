using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// The result of a metrics request: the metrics of each server.
    /// </summary>
    public interface IMetricsResult
    {
        /// <summary>
        /// Gets the names of the servers the result holds metrics for.
        /// </summary>
        HashSet<string> ServerNames { get; }

        /// <summary>
        /// Returns the metrics of a server.
        /// </summary>
        /// <param name="serverName">The name of the server, one of <see cref="ServerNames"/>.</param>
        /// <returns>The metrics of the server.</returns>
        /// <exception cref="ArgumentNullException"><c>serverName</c> is <c>null</c>.</exception>
        /// <exception cref="KeyNotFoundException">The result holds no metrics for the server.</exception>
        List<IMetricSampleCollection> GetMetrics(string serverName);
    }
}
