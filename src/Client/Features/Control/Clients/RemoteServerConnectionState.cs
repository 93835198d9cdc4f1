namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// The state of the connection to a remote server, as reported by
    /// <see cref="ICheckRemoteServerResult.ConnectionState"/>.
    /// </summary>
    public enum RemoteServerConnectionState
    {
        /// <summary>
        /// The connection is not in use.
        /// </summary>
        INACTIVE,

        /// <summary>
        /// The connection is up.
        /// </summary>
        CONNECTED,

        /// <summary>
        /// The connection was lost or could not be made, and is being tried again.
        /// </summary>
        RETRYING,

        /// <summary>
        /// The connection failed.
        /// </summary>
        FAILED,

        /// <summary>
        /// The remote server is not known to the server that was asked.
        /// </summary>
        MISSING
    }
}
