namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// The options of the connection to a secondary remote server. Each value is given as a
    /// string holding a whole number.
    /// </summary>
    /// <seealso cref="ISecondaryBuilder{T}.ConnectionOption(RemoteServerConnectionOption, string)"/>
    public enum RemoteServerConnectionOption
    {
        /// <summary>
        /// The time in milliseconds that a lost connection may take to reconnect; at most one
        /// hour. Not allowed for a secondary acceptor.
        /// </summary>
        RECONNECTION_TIMEOUT,

        /// <summary>
        /// The delay in milliseconds between connection attempts; at least 0. Not allowed for a
        /// secondary acceptor.
        /// </summary>
        RETRY_DELAY,

        /// <summary>
        /// The number of messages kept to recover a reconnected connection; at least 0. Not
        /// allowed for a secondary acceptor.
        /// </summary>
        RECOVERY_BUFFER_SIZE,

        /// <summary>
        /// The input buffer size in bytes; at least the smallest maximum message size.
        /// </summary>
        INPUT_BUFFER_SIZE,

        /// <summary>
        /// The output buffer size in bytes; at least the smallest maximum message size.
        /// </summary>
        OUTPUT_BUFFER_SIZE,

        /// <summary>
        /// The largest number of messages queued for the connection; at least 1.
        /// </summary>
        MAXIMUM_QUEUE_SIZE,

        /// <summary>
        /// The time in milliseconds that making the connection may take; at most one hour.
        /// </summary>
        CONNECTION_TIMEOUT,

        /// <summary>
        /// The time in milliseconds that a write may take; at most one hour.
        /// </summary>
        WRITE_TIMEOUT
    }
}
