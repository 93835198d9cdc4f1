using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// The feature that allows a session to manage the metric collectors and metric alerts of the
    /// server, and to fetch metrics.
    /// </summary>
    public interface IMetrics : IFeature
    {
        /// <summary>
        /// Lists the session metric collectors of the server.
        /// </summary>
        /// <returns>A task with the session metric collectors.</returns>
        Task<List<ISessionMetricCollector>> ListSessionMetricCollectorsAsync();

        /// <summary>
        /// Lists the session metric collectors of the server.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the session metric collectors.</returns>
        Task<List<ISessionMetricCollector>> ListSessionMetricCollectorsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Adds a session metric collector, or replaces the collector with the same name.
        /// </summary>
        /// <param name="collector">The session metric collector.</param>
        /// <returns>A task that completes when the server has stored the collector.</returns>
        /// <exception cref="ArgumentNullException"><c>collector</c> is <c>null</c>.</exception>
        /// <exception cref="DiffusionCore.Exceptions.InvalidFilterException">The session filter of the collector is invalid.</exception>
        Task<object> PutSessionMetricCollectorAsync(ISessionMetricCollector collector);

        /// <summary>
        /// Adds a session metric collector, or replaces the collector with the same name.
        /// </summary>
        /// <param name="collector">The session metric collector.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the server has stored the collector.</returns>
        /// <exception cref="ArgumentNullException"><c>collector</c> is <c>null</c>.</exception>
        /// <exception cref="DiffusionCore.Exceptions.InvalidFilterException">The session filter of the collector is invalid.</exception>
        Task<object> PutSessionMetricCollectorAsync(ISessionMetricCollector collector, CancellationToken cancellationToken);

        /// <summary>
        /// Removes a session metric collector.
        /// </summary>
        /// <param name="name">The name of the collector.</param>
        /// <returns>A task that completes when the server has removed the collector.</returns>
        /// <exception cref="ArgumentNullException"><c>name</c> is <c>null</c>.</exception>
        Task<object> RemoveSessionMetricCollectorAsync(string name);

        /// <summary>
        /// Removes a session metric collector.
        /// </summary>
        /// <param name="name">The name of the collector.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the server has removed the collector.</returns>
        /// <exception cref="ArgumentNullException"><c>name</c> is <c>null</c>.</exception>
        Task<object> RemoveSessionMetricCollectorAsync(string name, CancellationToken cancellationToken);

        /// <summary>
        /// Lists the topic metric collectors of the server.
        /// </summary>
        /// <returns>A task with the topic metric collectors.</returns>
        Task<List<ITopicMetricCollector>> ListTopicMetricCollectorsAsync();

        /// <summary>
        /// Lists the topic metric collectors of the server.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the topic metric collectors.</returns>
        Task<List<ITopicMetricCollector>> ListTopicMetricCollectorsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Adds a topic metric collector, or replaces the collector with the same name.
        /// </summary>
        /// <param name="collector">The topic metric collector.</param>
        /// <returns>A task that completes when the server has stored the collector.</returns>
        /// <exception cref="ArgumentNullException"><c>collector</c> is <c>null</c>.</exception>
        Task<object> PutTopicMetricCollectorAsync(ITopicMetricCollector collector);

        /// <summary>
        /// Adds a topic metric collector, or replaces the collector with the same name.
        /// </summary>
        /// <param name="collector">The topic metric collector.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the server has stored the collector.</returns>
        /// <exception cref="ArgumentNullException"><c>collector</c> is <c>null</c>.</exception>
        Task<object> PutTopicMetricCollectorAsync(ITopicMetricCollector collector, CancellationToken cancellationToken);

        /// <summary>
        /// Removes a topic metric collector.
        /// </summary>
        /// <param name="name">The name of the collector.</param>
        /// <returns>A task that completes when the server has removed the collector.</returns>
        /// <exception cref="ArgumentNullException"><c>name</c> is <c>null</c>.</exception>
        Task<object> RemoveTopicMetricCollectorAsync(string name);

        /// <summary>
        /// Removes a topic metric collector.
        /// </summary>
        /// <param name="name">The name of the collector.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the server has removed the collector.</returns>
        /// <exception cref="ArgumentNullException"><c>name</c> is <c>null</c>.</exception>
        Task<object> RemoveTopicMetricCollectorAsync(string name, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a new request for the metrics of the servers; it fetches every metric of every
        /// server until it is narrowed.
        /// </summary>
        /// <returns>The metrics request.</returns>
        IMetricsRequest MetricsRequest();

        /// <summary>
        /// Sets a metric alert, replacing the alert with the same name.
        /// </summary>
        /// <param name="name">The name of the alert.</param>
        /// <param name="specification">The specification of the alert.</param>
        /// <returns>A task that completes when the server has stored the alert.</returns>
        /// <exception cref="ArgumentNullException"><c>name</c> or <c>specification</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><c>name</c> is empty.</exception>
        /// <exception cref="DiffusionCore.Exceptions.InvalidFilterException">The specification is invalid.</exception>
        Task<object> SetMetricAlertAsync(string name, string specification);

        /// <summary>
        /// Sets a metric alert, replacing the alert with the same name.
        /// </summary>
        /// <param name="name">The name of the alert.</param>
        /// <param name="specification">The specification of the alert.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the server has stored the alert.</returns>
        /// <exception cref="ArgumentNullException"><c>name</c> or <c>specification</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><c>name</c> is empty.</exception>
        /// <exception cref="DiffusionCore.Exceptions.InvalidFilterException">The specification is invalid.</exception>
        Task<object> SetMetricAlertAsync(string name, string specification, CancellationToken cancellationToken);

        /// <summary>
        /// Lists the metric alerts of the server.
        /// </summary>
        /// <returns>A task with the metric alerts.</returns>
        Task<List<IMetricAlert>> ListMetricAlertsAsync();

        /// <summary>
        /// Lists the metric alerts of the server.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the metric alerts.</returns>
        Task<List<IMetricAlert>> ListMetricAlertsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Removes a metric alert.
        /// </summary>
        /// <param name="name">The name of the alert.</param>
        /// <returns>A task that completes when the server has removed the alert.</returns>
        /// <exception cref="ArgumentNullException"><c>name</c> is <c>null</c>.</exception>
        Task<object> RemoveMetricAlertAsync(string name);

        /// <summary>
        /// Removes a metric alert.
        /// </summary>
        /// <param name="name">The name of the alert.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the server has removed the alert.</returns>
        /// <exception cref="ArgumentNullException"><c>name</c> is <c>null</c>.</exception>
        Task<object> RemoveMetricAlertAsync(string name, CancellationToken cancellationToken);
    }
}
