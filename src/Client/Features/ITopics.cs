using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data.JSON;

namespace EvteNex.ClientInterface.Client.Features
{
    public interface ITopics : ITopicViews, IFeature, ITopicUpdate
    {
        /// <summary>
        /// Retrieve the fetch request.
        /// <para>See <see cref="IFetchRequest"/></para>
        /// </summary>
        IFetchRequest FetchRequest
        {
            // Exposed as a get-only property, so whether each read yields a fresh IFetchRequest is
            // left to the implementation.
            get;
        }

        /// <summary>
        /// Add an <see cref="IValueStream{TValue}"/>.
        /// </summary>
        /// <param name="selector">all topics that the listener will process updates for.</param>
        /// <param name="stream">the callback to invoke when a matching topic receives a new value.</param>
        /// <typeparam name="TValue">the type of values sent to the listener.</typeparam>
        [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Instead, use the AddStream method that accepts a string argument.", false)]
        void AddStream<TValue>(ITopicSelector selector, IValueStream<TValue> stream);

        /// <summary>
        /// Add an <see cref="IValueStream{TValue}"/>.
        /// </summary>
        /// <param name="topics">all topics that the listener will process updates for.</param>
        /// <param name="stream">the callback to invoke when a matching topic receives a new value.</param>
        /// <typeparam name="TValue">the type of values sent to the listener.</typeparam>
        void AddStream<TValue>(string topics, IValueStream<TValue> stream);

        /// <summary>
        /// <see cref="IValueStream{TValue}"/>.
        /// </summary>
        /// <param name="stream">the callback to invoke when a matching topic receives a new value.</param>
        /// <typeparam name="TValue">the type of values sent to the listener.</typeparam>
        void AddFallbackStream<TValue>(IValueStream<TValue> stream);

        /// <summary>
        /// Add an <see cref="IValueStream{TValue}"/> for time series events.
        /// </summary>
        /// <param name="selector">all topics that the listener will process updates for.</param>
        /// <param name="stream">the callback to invoke when a matching topic receives a new event.</param>
        /// <typeparam name="TValue">the type of event values sent to the listener.</typeparam>
        [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Instead, use the AddTimeSeriesStream method that accepts a string argument.", false)]
        void AddTimeSeriesStream<TValue>(ITopicSelector selector, IValueStream<IEvent<TValue>> stream);

        /// <summary>
        /// Add an <see cref="IValueStream{TValue}"/> for time series events.
        /// </summary>
        /// <param name="topics">all topics that the listener will process updates for.</param>
        /// <param name="stream">the callback to invoke when a matching topic receives a new event.</param>
        /// <typeparam name="TValue">the type of event values sent to the listener.</typeparam>
        void AddTimeSeriesStream<TValue>(string topics, IValueStream<IEvent<TValue>> stream);

        /// <summary>
        /// Remove an <see cref="IValueStream{TValue}"/>.
        /// </summary>
        /// <param name="stream">the <see cref="Callbacks.IStream"/> to remove.</param>
        void RemoveStream(Callbacks.IStream stream);

        /// <summary>
        /// Subscribe to the <seealso cref="ITopicSelector"/>.
        /// </summary>
        /// <param name="selector">the selector.</param>
        /// <returns>void.</returns>
        [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Instead, use the SubscribeAsync method that accepts a string argument.", false)]
        Task<object> SubscribeAsync(ITopicSelector selector);

        /// <summary>
        /// Subscribe to the <seealso cref="ITopicSelector"/>.
        /// </summary>
        /// <param name="selector">the selector.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>void.</returns>
        [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Instead, use the SubscribeAsync method that accepts a string argument.", false)]
        Task<object> SubscribeAsync(ITopicSelector selector, CancellationToken cancellationToken);
        
        /// <summary>
        /// Subscribe to the <seealso cref="ITopicSelector"/>.
        /// </summary>
        /// <param name="selector">the selector.</param>
        /// <param name="scope">the scope.</param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is invalid.</exception>
        Task<object> SubscribeAsync(ITopicSelector selector, string scope);

        /// <summary>
        /// Subscribe to the <seealso cref="ITopicSelector"/>.
        /// </summary>
        /// <param name="selector">the selector.</param>
        /// <param name="scope">the scope.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is invalid.</exception>
        Task<object> SubscribeAsync(ITopicSelector selector, string scope, CancellationToken cancellationToken);
        
        /// <summary>
        /// Subscribe to the topic.
        /// </summary>
        /// <param name="topics">the topic to subscribe to.</param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is not a topic path.</exception>
        Task<object> SubscribeAsync(string topics);

        /// <summary>
        /// Subscribe to the topic.
        /// </summary>
        /// <param name="topics">the topic to subscribe to.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is not a topic path.</exception>
        Task<object> SubscribeAsync(string topics, CancellationToken cancellationToken);
        
        /// <summary>
        /// Subscribe to the topic.
        /// </summary>
        /// <param name="topics">the topic to subscribe to.</param>
        /// <param name="scope">the scope.</param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is not a topic path.</exception>
        Task<object> SubscribeAsync(string topics, string scope);
        
        /// <summary>
        /// Subscribe to the topic.
        /// </summary>
        /// <param name="topics">the topic to subscribe to.</param>
        /// <param name="scope">the scope.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is not a topic path.</exception>
        Task<object> SubscribeAsync(string topics, string scope, CancellationToken cancellationToken);

        /// <summary>
        /// Unsubscribe from the <seealso cref="ITopicSelector"/>.
        /// </summary>
        /// <param name="selector">the selector.</param>
        /// <returns>void.</returns>
        [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Instead, use the UnsubscribeAsync method that accepts a string argument.", false)]
        Task<object> UnsubscribeAsync(ITopicSelector selector);

        /// <summary>
        /// Unsubscribe from the <seealso cref="ITopicSelector"/>.
        /// </summary>
        /// <param name="selector">the selector.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>void.</returns>
        [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Instead, use the UnsubscribeAsync method that accepts a string argument.", false)]
        Task<object> UnsubscribeAsync(ITopicSelector selector, CancellationToken cancellationToken);
        
        /// <summary>
        /// Unsubscribe from the <seealso cref="ITopicSelector"/>.
        /// </summary>
        /// <param name="selector">the selector.</param>
        /// <param name="scope">the scope.</param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is invalid.</exception>
        Task<object> UnsubscribeAsync(ITopicSelector selector, string scope);

        /// <summary>
        /// Unsubscribe from the <seealso cref="ITopicSelector"/>.
        /// </summary>
        /// <param name="selector">the selector.</param>
        /// <param name="scope">the scope.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is invalid.</exception>
        Task<object> UnsubscribeAsync(ITopicSelector selector, string scope, CancellationToken cancellationToken);
        
        /// <summary>
        /// Unsubscribe from the topic.
        /// </summary>
        /// <param name="topics">the topic to subscribe to.</param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is not a topic path.</exception>
        Task<object> UnsubscribeAsync(string topics);

        /// <summary>
        /// Unsubscribe from the topic.
        /// </summary>
        /// <param name="topics">the topic to subscribe to.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is not a topic path.</exception>
        Task<object> UnsubscribeAsync(string topics, CancellationToken cancellationToken);
        
        /// <summary>
        /// Unsubscribe from the topic.
        /// </summary>
        /// <param name="topics">the topic to subscribe to.</param>
        /// <param name="scope">the scope.</param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is not a topic path.</exception>
        Task<object> UnsubscribeAsync(string topics, string scope);
        
        /// <summary>
        /// Unsubscribe from the topic.
        /// </summary>
        /// <param name="topics">the topic to subscribe to.</param>
        /// <param name="scope">the scope.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>void.</returns>
        /// <exception cref="DiffusionException">if the selector value is not a topic path.</exception>
        Task<object> UnsubscribeAsync(string topics, string scope, CancellationToken cancellationToken);

        /// <summary>
        /// Unsubscribe from all scopes of the <seealso cref="ITopicSelector"/>.
        /// </summary>
        /// <param name="topics">the selector.</param>
        /// <returns>void.</returns>
        Task<object> UnsubscribeAllScopesAsync(ITopicSelector topics);
        
        /// <summary>
        /// Unsubscribe from all scopes of the <seealso cref="ITopicSelector"/>.
        /// </summary>
        /// <param name="topics">the selector.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>void.</returns>
        Task<object> UnsubscribeAllScopesAsync(ITopicSelector topics, CancellationToken cancellationToken);
        
        /// <summary>
        /// Unsubscribe from all scopes for the topic.
        /// </summary>
        /// <param name="topics">the topic.</param>
        /// <returns>void.</returns>
        Task<object> UnsubscribeAllScopesAsync(string topics);
        
        /// <summary>
        /// Unsubscribe from all scopes for the topic.
        /// </summary>
        /// <param name="topics">the topic.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>void.</returns>
        Task<object> UnsubscribeAllScopesAsync(string topics, CancellationToken cancellationToken);
    }
}
