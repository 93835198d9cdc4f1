namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// The type of a session properties event. The type of an update event is sent as one byte,
    /// its underlying value; <see cref="NONE"/>, the type of open and close events, is never sent.
    /// </summary>
    public enum SessionPropertiesListenerEventType : byte
    {
        /// <summary>
        /// No update: the event opens or closes the session.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// One or more session properties were updated.
        /// </summary>
        UPDATED = 1,

        /// <summary>
        /// The session was disconnected.
        /// </summary>
        DISCONNECTED = 2,

        /// <summary>
        /// The session failed over to another server.
        /// </summary>
        FAILED_OVER = 3,

        /// <summary>
        /// The session reconnected.
        /// </summary>
        RECONNECTED = 4
    }
}
