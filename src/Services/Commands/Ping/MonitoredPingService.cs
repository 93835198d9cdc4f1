using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Services.Commands.Ping
{
    /// <summary>
    ///     Server-side service that responds to a ping request and informs the monitor that the
    ///     session contacted the server.
    /// </summary>
    internal sealed class MonitoredPingService : IService
    {
        /// <inheritdoc />
        public void OnRequest(IInternalSession session, object request, IServiceCallback callback)
        {
            // The response is sent before the monitor is told of the contact, so a failure inside
            // OnSystemPing cannot stop the reply from going out.
            callback.Respond(PingResponse.INSTANCE);
            // Marks the session as having just heard from the server, which the plain PingService
            // never does.
            session.OnSystemPing();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Fixed name returned for logging, so that the two ping services can be told apart.
            return "MonitoredPingService";
        }
    }
}
