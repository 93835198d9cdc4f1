using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// This feature is exclusive with other control features and provides method to register to
    /// handle client side topic service requests. Registration should only be performed once per
    /// session connection.
    /// <para></para>
    /// The IMessagingControl interface has been deprecated and will be removed before 7.2. The
    /// IMessaging interface should be used to replace all existing usages.
    /// </summary>
    [Obsolete("IMessagingControl has been obsoleted by the IMessaging feature and will be removed in a future release.")]
    public interface IMessagingControl : IMessaging, IFeature
    {
        /// <summary>
        /// Sends a single request to a registered handler for the given path and gets a response.
        /// </summary>
        /// <param name="sessionId">The session to send the request to.</param>
        /// <param name="path">The path to send the request to.</param>
        /// <param name="request">Request payload.</param>
        /// <param name="cancellationToken">The task Cancellation token.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the response to the request.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <c>sessionId</c> is <c>null</c> OR <c>path</c> is
        ///     <c>null</c>.
        /// </exception>
        Task<TResponse> SendRequestAsync<TRequest, TResponse>(
            ISessionId sessionId, string path, TRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Sends a single request to a registered handler for the given path and gets a response.
        /// </summary>
        /// <param name="sessionId">The session to send the request to.</param>
        /// <param name="path">The path to send the request to.</param>
        /// <param name="request">Request payload.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the response to the request.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <c>sessionId</c> is <c>null</c> OR <c>path</c> is
        ///     <c>null</c>.
        /// </exception>
        Task<TResponse> SendRequestAsync<TRequest, TResponse>(
            ISessionId sessionId,
            string path, TRequest request);

        /// <summary>
        /// Registers / unregisters a handler for all requests to the path specified.
        /// </summary>
        /// <param name="path">The path for which to register this request handler.</param>
        /// <param name="handler">The handler that will be notified each time a client send a request to the supplied path.</param>
        /// <param name="sessionProperties">An arbitrary list of session properties to send to the handler on each request.
        ///     The properties are specified for all session properties defined at the server</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A registration reference.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <c>path</c> is <c>null</c>.
        /// </exception>
        Task<IRegistration> AddRequestHandlerAsync<TRequest, TResponse>(
            string path, IRequestHandler<TRequest, TResponse> handler, params string[] sessionProperties);

        /// <summary>
        /// Registers / unregisters a handler for all requests to the path specified.
        /// </summary>
        /// <param name="path">The path for which to register this request handler.</param>
        /// <param name="handler">The handler that will be notified each time a client send a request to the supplied path.</param>
        /// <param name="cancellationToken">The task Cancellation token.</param>
        /// <param name="sessionProperties">An arbitrary list of session properties to send to the handler on each request.
        ///     The properties are specified for all session properties defined at the server</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A registration reference.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <c>path</c> is <c>null</c>.
        /// </exception>
        Task<IRegistration> AddRequestHandlerAsync<TRequest, TResponse>(
            string path, IRequestHandler<TRequest, TResponse> handler, CancellationToken cancellationToken, params string[] sessionProperties);

        /// <summary>
        /// Sends one request to the filter specified and gets multiple responses, use this API for when requests and
        /// responses are within a single message.
        /// </summary>
        /// <param name="filter">The filter specifying the set of handlers to send requests to.</param>
        /// <param name="path">The path to send the request to.</param>
        /// <param name="request">Request payload.</param>
        /// <param name="callback">The callback that will be notified of responses.</param>
        /// <param name="cancellationToken">The task Cancellation token.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the number of sessions that have both been selected and also respond
        /// with a positive response.</returns>
        Task<int> SendRequestToFilterAsync<TRequest, TResponse>(
            string filter, string path, TRequest request, IFilteredRequestCallback<TResponse> callback, CancellationToken cancellationToken);

        /// <summary>
        /// Sends one request to the filter specified and gets multiple responses, use this API for when requests and
        /// responses are within a single message.
        /// </summary>
        /// <param name="filter">The filter specifying the set of handlers to send requests to.</param>
        /// <param name="path">The path to send the request to.</param>
        /// <param name="request">Request payload.</param>
        /// <param name="callback">The callback that will be notified of responses.</param>
        /// <typeparam name="TRequest">The expected request type.</typeparam>
        /// <typeparam name="TResponse">The expected response type.</typeparam>
        /// <returns>A task with the number of sessions that have both been selected and also respond
        /// with a positive response.</returns>
        Task<int> SendRequestToFilterAsync<TRequest, TResponse>(
            string filter, string path,
            TRequest request, IFilteredRequestCallback<TResponse> callback);
    }
}
