using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// A service the client provides: it handles requests sent to the session by the server.
    /// </summary>
    internal interface IService
    {
        /// <summary>
        /// Handles one request.
        /// </summary>
        /// <param name="session">The session that received the request.</param>
        /// <param name="request">The decoded request.</param>
        /// <param name="callback">The callback used to respond to, or fail, the request.</param>
        void OnRequest(IInternalSession session, object request, IServiceCallback callback);
    }
}
