using System;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features.TimeSeries
{
    /// <summary>
    /// A query of the events of a time series topic.
    /// </summary>
    /// <typeparam name="TValue">The type the event values are read as.</typeparam>
    public interface IQuery<TValue>
    {
        /// <summary>
        /// Evaluates the query against a time series topic.
        /// </summary>
        /// <param name="topicPath">The path of the time series topic.</param>
        /// <returns>A task with the result of the query.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> is <c>null</c>.</exception>
        Task<IQueryResult<TValue>> SelectFromAsync(string topicPath);

        /// <summary>
        /// Evaluates the query against a time series topic.
        /// </summary>
        /// <param name="topicPath">The path of the time series topic.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the result of the query.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> is <c>null</c>.</exception>
        Task<IQueryResult<TValue>> SelectFromAsync(string topicPath, CancellationToken cancellationToken);
    }
}
