using EvteNex.ClientInterface.Client.Callbacks;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// The callback given to an <see cref="IService"/> for the reply to one request.
    /// </summary>
    internal interface IServiceCallback
    {
        /// <summary>
        /// Sends the response to the request.
        /// </summary>
        /// <param name="response">The response.</param>
        void Respond(object response);

        /// <summary>
        /// Fails the request.
        /// </summary>
        /// <param name="errorReason">The reason for the failure.</param>
        /// <param name="description">The description of the failure.</param>
        void Fail(ErrorReason errorReason, string description);
    }
}
