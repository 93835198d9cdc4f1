using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Services.Commands.Ping
{
    /// <summary>
    ///     Server-side service that simply responds to a ping request.
    /// </summary>
    internal sealed class PingService : IService
    {
        /// <inheritdoc />
        public void OnRequest(IInternalSession session, object request, IServiceCallback callback)
        {
            // Replies at once and leaves the session untouched; MonitoredPingService is the
            // variant that also reports the contact to the session.
            callback.Respond(PingResponse.INSTANCE);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Fixed name used for logging and diagnostics.
            return "PingService";
        }
    }
}
