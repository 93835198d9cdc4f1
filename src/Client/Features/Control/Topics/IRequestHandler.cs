using EvteNex.ClientInterface.Client.Callbacks;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// Interface to implement to receive service requests.
    /// </summary>
    /// <typeparam name="TRequest">The expected request type.</typeparam>
    /// <typeparam name="TResponse">The expected response type.</typeparam>
    public interface IRequestHandler<TRequest, TResponse> : Callbacks.IStream
    {
        /// <summary>
        /// Receives a request.
        /// </summary>
        /// <param name="request">The request payload.</param>
        /// <param name="context">The request context.</param>
        /// <param name="responder">The responder to use to send a response.</param>
        void OnRequest(TRequest request, IRequestContext context, IResponder<TResponse> responder);
    }
}
