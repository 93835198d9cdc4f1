namespace EvteNex.ClientInterface.Client.Features.Impl
{
    /// <summary>
    /// The untyped responder for a single received request.
    /// </summary>
    internal interface IInternalResponder
    {
        /// <summary>
        /// Gets a typed responder that answers the same request.
        /// </summary>
        /// <typeparam name="TResponse">The response type.</typeparam>
        /// <returns>The typed responder.</returns>
        IResponder<TResponse> ToResponder<TResponse>();

        /// <summary>
        /// Sends a response to the request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <exception cref="System.ArgumentNullException"><c>response</c> is <c>null</c>.</exception>
        void Respond(object response);

        /// <summary>
        /// Rejects the request.
        /// </summary>
        /// <param name="message">The message of the rejection.</param>
        void Reject(string message);
    }
}
