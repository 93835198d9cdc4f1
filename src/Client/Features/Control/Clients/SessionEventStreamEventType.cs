namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// The type of a session event stream event.
    /// </summary>
    public enum SessionEventStreamEventType
    {
        /// <summary>
        /// The state of the session changed: it opened, closed, disconnected, failed over or
        /// reconnected.
        /// </summary>
        STATE,

        /// <summary>
        /// The properties of the session changed.
        /// </summary>
        PROPERTIES
    }
}
