using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// A request for the metrics of the servers. A request is immutable: each method that changes
    /// it returns a new request.
    /// </summary>
    /// <seealso cref="IMetrics.MetricsRequest"/>
    public interface IMetricsRequest
    {
        /// <summary>
        /// Fetches only the metrics whose names are in a set. This replaces any filter set before.
        /// </summary>
        /// <param name="filters">The metric names.</param>
        /// <returns>A new request with the filter.</returns>
        /// <exception cref="ArgumentNullException"><c>filters</c> is <c>null</c>.</exception>
        IMetricsRequest Filter(HashSet<string> filters);

        /// <summary>
        /// Fetches only the metrics whose names match a regular expression. This replaces any
        /// filter set before.
        /// </summary>
        /// <param name="filter">The regular expression.</param>
        /// <returns>A new request with the filter.</returns>
        /// <exception cref="ArgumentNullException"><c>filter</c> is <c>null</c>.</exception>
        IMetricsRequest Filter(string filter);

        /// <summary>
        /// Fetches the metrics of one server only.
        /// </summary>
        /// <param name="newServer">The name of the server.</param>
        /// <returns>A new request for the server.</returns>
        /// <exception cref="ArgumentException"><c>newServer</c> is <c>null</c> or empty.</exception>
        IMetricsRequest Server(string newServer);

        /// <summary>
        /// Gets a new request that fetches the metrics of the server the session is connected to only.
        /// </summary>
        IMetricsRequest CurrentServer { get; }

        /// <summary>
        /// Sends the request to the server.
        /// </summary>
        /// <returns>A task with the metrics.</returns>
        Task<IMetricsResult> FetchAsync();

        /// <summary>
        /// Sends the request to the server.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the metrics.</returns>
        Task<IMetricsResult> FetchAsync(CancellationToken cancellationToken);
    }
}
