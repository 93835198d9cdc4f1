namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// The type of a remote server, which decides the builder that creates its definition.
    /// </summary>
    /// <remarks>
    /// The ordinal of each member is the byte that carries the type on the wire.
    /// </remarks>
    public enum RemoteServerType
    {
        /// <summary>
        /// A primary initiator, which connects to a list of URLs using a connector. Built by an
        /// <see cref="IPrimaryInitiatorBuilder"/>.
        /// </summary>
        PRIMARY_INITIATOR,

        /// <summary>
        /// A secondary initiator, which connects to one URL. Built by an
        /// <see cref="ISecondaryInitiatorBuilder"/>.
        /// </summary>
        SECONDARY_INITIATOR,

        /// <summary>
        /// A secondary acceptor, which accepts a connection from a primary host. Built by an
        /// <see cref="ISecondaryAcceptorBuilder"/>.
        /// </summary>
        SECONDARY_ACCEPTOR
    }
}
