using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// The feature that provides request-response messaging: a session can send requests to a
    /// path, to another session or to the sessions matching a filter, and can handle the requests
    /// that are sent to it.
    /// </summary>
    public interface IMessaging : IFeature
    {
        /// <summary>
        /// Sends a request to a request stream of the given session and gets a response.
        /// </summary>
        /// <param name="sessionId">The session to send the request to.</param>
        /// <param name="path">The path to send the request to.</param>
        /// <param name="request">Request payload.</param>
        /// <param name="cancellationToken">The task Cancellation token.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the response to the request.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <c>sessionId</c>, <c>path</c> or <c>request</c> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException"><c>sessionId</c> is not a valid session identifier.</exception>
        Task<TResponse> SendRequestAsync<TRequest, TResponse>(
            ISessionId sessionId, string path, TRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Sends a request to a request stream of the given session and gets a response.
        /// </summary>
        /// <param name="sessionId">The session to send the request to.</param>
        /// <param name="path">The path to send the request to.</param>
        /// <param name="request">Request payload.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the response to the request.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <c>sessionId</c>, <c>path</c> or <c>request</c> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException"><c>sessionId</c> is not a valid session identifier.</exception>
        Task<TResponse> SendRequestAsync<TRequest, TResponse>(
            ISessionId sessionId, string path, TRequest request);

        /// <summary>
        /// Registers a handler with the server for all requests sent to sessions on the path specified.
        /// </summary>
        /// <param name="path">The path for which to register this request handler.</param>
        /// <param name="handler">The handler that will be notified each time a request is sent to the supplied path.</param>
        /// <param name="cancellationToken">The task Cancellation token.</param>
        /// <param name="sessionProperties">The session properties of the sender to send to the handler with each request.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the registration, which can be used to close the handler.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <c>path</c>, <c>handler</c> or <c>sessionProperties</c> is <c>null</c>.
        /// </exception>
        Task<IRegistration> AddRequestHandlerAsync<TRequest, TResponse>(
            string path, IRequestHandler<TRequest, TResponse> handler, CancellationToken cancellationToken,
            params string[] sessionProperties);

        /// <summary>
        /// Registers a handler with the server for all requests sent to sessions on the path specified.
        /// </summary>
        /// <param name="path">The path for which to register this request handler.</param>
        /// <param name="handler">The handler that will be notified each time a request is sent to the supplied path.</param>
        /// <param name="sessionProperties">The session properties of the sender to send to the handler with each request.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the registration, which can be used to close the handler.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <c>path</c>, <c>handler</c> or <c>sessionProperties</c> is <c>null</c>.
        /// </exception>
        Task<IRegistration> AddRequestHandlerAsync<TRequest, TResponse>(
            string path, IRequestHandler<TRequest, TResponse> handler, params string[] sessionProperties);

        /// <summary>
        /// Sends one request to all the sessions that match the filter and receives their
        /// responses through the callback.
        /// </summary>
        /// <param name="filter">The session filter selecting the sessions to send the request to.</param>
        /// <param name="path">The path to send the request to.</param>
        /// <param name="request">Request payload.</param>
        /// <param name="callback">The callback that will be notified of responses.</param>
        /// <param name="cancellationToken">The task Cancellation token.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the number of sessions the request was sent to.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <c>filter</c>, <c>path</c>, <c>request</c> or <c>callback</c> is <c>null</c>.
        /// </exception>
        /// <exception cref="DiffusionCore.Exceptions.InvalidFilterException">The server found errors in the filter.</exception>
        Task<int> SendRequestToFilterAsync<TRequest, TResponse>(
            string filter, string path, TRequest request, IFilteredRequestCallback<TResponse> callback,
            CancellationToken cancellationToken);

        /// <summary>
        /// Sends one request to all the sessions that match the filter and receives their
        /// responses through the callback.
        /// </summary>
        /// <param name="filter">The session filter selecting the sessions to send the request to.</param>
        /// <param name="path">The path to send the request to.</param>
        /// <param name="request">Request payload.</param>
        /// <param name="callback">The callback that will be notified of responses.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the number of sessions the request was sent to.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <c>filter</c>, <c>path</c>, <c>request</c> or <c>callback</c> is <c>null</c>.
        /// </exception>
        /// <exception cref="DiffusionCore.Exceptions.InvalidFilterException">The server found errors in the filter.</exception>
        Task<int> SendRequestToFilterAsync<TRequest, TResponse>(
            string filter, string path, TRequest request, IFilteredRequestCallback<TResponse> callback);

        /// <summary>
        /// Sends a request to a path on the server and gets a response.
        /// </summary>
        /// <param name="path">The path to send the request to.</param>
        /// <param name="request">Request payload.</param>
        /// <param name="cancellationToken">The task Cancellation token.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the response to the request.</returns>
        /// <exception cref="ArgumentNullException"><c>path</c> or <c>request</c> is <c>null</c>.</exception>
        Task<TResponse> SendRequestAsync<TRequest, TResponse>(
            string path, TRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Sends a request to a path on the server and gets a response.
        /// </summary>
        /// <param name="path">The path to send the request to.</param>
        /// <param name="request">Request payload.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the response to the request.</returns>
        /// <exception cref="ArgumentNullException"><c>path</c> or <c>request</c> is <c>null</c>.</exception>
        Task<TResponse> SendRequestAsync<TRequest, TResponse>(string path, TRequest request);

        /// <summary>
        /// Sets the request stream that receives the requests sent to this session on a path.
        /// </summary>
        /// <remarks>A stream already set for the path is replaced.</remarks>
        /// <param name="path">The path of the requests.</param>
        /// <param name="requestStream">The request stream.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>The session's wrapper of the stream that was set for the path before, or <c>null</c>.</returns>
        /// <exception cref="ArgumentNullException"><c>path</c> or <c>requestStream</c> is <c>null</c>.</exception>
        Callbacks.IStream SetRequestStream<TRequest, TResponse>(
            string path, IRequestStream<TRequest, TResponse> requestStream);

        /// <summary>
        /// Removes the request stream set for a path.
        /// </summary>
        /// <param name="path">The path of the requests.</param>
        /// <returns>The session's wrapper of the request stream that was removed, or <c>null</c> if none was set for the path.</returns>
        /// <exception cref="ArgumentNullException"><c>path</c> is <c>null</c>.</exception>
        Callbacks.IStream RemoveRequestStream(string path);
    }
}
