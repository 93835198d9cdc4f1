namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// The responder used to answer a single request, either with a response or with a rejection.
    /// </summary>
    /// <typeparam name="TResponse">The expected response type.</typeparam>
    public interface IResponder<TResponse>
    {
        /// <summary>
        /// Sends a response to the request.
        /// </summary>
        /// <param name="response">The response payload.</param>
        /// <exception cref="System.ArgumentNullException"><c>response</c> is <c>null</c>.</exception>
        void Respond(TResponse response);

        /// <summary>
        /// Rejects the request. The sender receives an error with the message.
        /// </summary>
        /// <param name="message">The message of the rejection.</param>
        void Reject(string message);
    }
}
