using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A request to fetch the state of topics from the server, with values read as
    /// <typeparamref name="TValue"/>.
    /// </summary>
    /// <remarks>
    /// A fetch request is immutable: each method that changes it returns a new request.
    /// </remarks>
    /// <typeparam name="TValue">The type the topic values are read as.</typeparam>
    /// <seealso cref="IFetchRequest.WithValues{TNewValue}"/>
    public interface IFetchRequest<TValue> : IFetchRequest
    {
        /// <summary>
        /// Sets the lower limit of the range of topic paths to fetch: the given path and the paths after it.
        /// </summary>
        /// <param name="topicPath">The lowest path to fetch.</param>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> is <c>null</c>.</exception>
        new IFetchRequest<TValue> From(string topicPath);

        /// <summary>
        /// Sets the lower limit of the range of topic paths to fetch: the paths after the given path.
        /// </summary>
        /// <param name="topicPath">The path below the lowest path to fetch.</param>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> is <c>null</c>.</exception>
        new IFetchRequest<TValue> After(string topicPath);

        /// <summary>
        /// Sets the upper limit of the range of topic paths to fetch: the given path and the paths before it.
        /// </summary>
        /// <param name="topicPath">The highest path to fetch.</param>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> is <c>null</c>.</exception>
        new IFetchRequest<TValue> To(string topicPath);

        /// <summary>
        /// Sets the upper limit of the range of topic paths to fetch: the paths before the given path.
        /// </summary>
        /// <param name="topicPath">The path above the highest path to fetch.</param>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> is <c>null</c>.</exception>
        new IFetchRequest<TValue> Before(string topicPath);

        /// <summary>
        /// Sets the types of the topics to fetch, replacing the types set before.
        /// </summary>
        /// <param name="topicTypes">The topic types.</param>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        /// <exception cref="ArgumentNullException"><c>topicTypes</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><c>topicTypes</c> is empty, or holds a type whose values cannot be read as the value type.</exception>
        new IFetchRequest<TValue> TopicTypes(IEnumerable<TopicType> topicTypes);

        /// <summary>
        /// Fetches the properties of each topic with it.
        /// </summary>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        new IFetchRequest<TValue> WithProperties();

        /// <summary>
        /// Also fetches the topics whose publication is delayed.
        /// </summary>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        new IFetchRequest<TValue> WithUnpublishedDelayedTopics();

        /// <summary>
        /// Fetches the size information of each topic with it.
        /// </summary>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        new IFetchRequest<TValue> WithSizes();

        /// <summary>
        /// Limits the results to the first topics of the range.
        /// </summary>
        /// <param name="number">The maximum number of topics to fetch.</param>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><c>number</c> is negative.</exception>
        new IFetchRequest<TValue> First(int number);

        /// <summary>
        /// Limits the results to the last topics of the range. They are returned in reverse order.
        /// </summary>
        /// <param name="number">The maximum number of topics to fetch.</param>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><c>number</c> is negative.</exception>
        new IFetchRequest<TValue> Last(int number);

        /// <summary>
        /// Limits the size of the result. The size is never more than the maximum message size of the session.
        /// </summary>
        /// <param name="maximum">The maximum size of the result, in bytes.</param>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><c>maximum</c> is negative.</exception>
        new IFetchRequest<TValue> MaximumResultSize(int maximum);

        /// <summary>
        /// Limits the number of results from the branches below a depth.
        /// </summary>
        /// <param name="deepBranchDepth">The depth below which branches are limited.</param>
        /// <param name="deepBranchLimit">The maximum number of results from each branch below the depth.</param>
        /// <returns>A new fetch request with the change; this request is left as it is.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><c>deepBranchDepth</c> or <c>deepBranchLimit</c> is negative.</exception>
        new IFetchRequest<TValue> LimitDeepBranches(int deepBranchDepth, int deepBranchLimit);

        /// <summary>
        /// Sends the fetch request to the server for the topics selected by a topic selector.
        /// </summary>
        /// <param name="topics">The topic selector expression.</param>
        /// <returns>A task with the result of the fetch.</returns>
        /// <exception cref="ArgumentNullException"><c>topics</c> is <c>null</c>.</exception>
        new Task<IFetchResult<TValue>> FetchAsync(string topics);

        /// <summary>
        /// Sends the fetch request to the server for the topics selected by a topic selector.
        /// </summary>
        /// <param name="topics">The topic selector expression.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the result of the fetch.</returns>
        /// <exception cref="ArgumentNullException"><c>topics</c> is <c>null</c>.</exception>
        new Task<IFetchResult<TValue>> FetchAsync(string topics, CancellationToken cancellationToken);
    }
}
