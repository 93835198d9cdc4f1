namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// The state of a session given by a session event stream event.
    /// </summary>
    public enum SessionEventStreamEventState
    {
        /// <summary>
        /// The session is active.
        /// </summary>
        ACTIVE,

        /// <summary>
        /// The session is disconnected.
        /// </summary>
        DISCONNECTED,

        /// <summary>
        /// The session reconnected.
        /// </summary>
        RECONNECTED,

        /// <summary>
        /// The session failed over to another server.
        /// </summary>
        FAILED_OVER,

        /// <summary>
        /// The session is closed.
        /// </summary>
        CLOSED
    }
}
