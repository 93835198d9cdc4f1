namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A stream that receives the requests sent to this session on a path.
    /// </summary>
    /// <remarks>
    /// A request stream is set with <see cref="IMessaging.SetRequestStream{TRequest, TResponse}"/>.
    /// It is closed when it is removed or replaced, and it receives an error when the session closes.
    /// </remarks>
    /// <typeparam name="TRequest">The expected request type.</typeparam>
    /// <typeparam name="TResponse">The expected response type.</typeparam>
    public interface IRequestStream<TRequest, TResponse> : Callbacks.IStream
    {
        /// <summary>
        /// Receives a request.
        /// </summary>
        /// <param name="path">The path the request was sent to.</param>
        /// <param name="request">The request payload.</param>
        /// <param name="responder">The responder to use to send a response.</param>
        void OnRequest(string path, TRequest request, IResponder<TResponse> responder);
    }
}
