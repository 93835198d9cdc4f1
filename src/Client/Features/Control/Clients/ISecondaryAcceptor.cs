namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This class encapsulates the definition of a Secondary Acceptor remote server.
    /// </summary>
    public interface ISecondaryAcceptor : ISecondaryServer
    {
        /// <summary>
        /// Gets the primary host name
        /// when <see cref="RemoteServerType"/> is <see cref="RemoteServerType.SECONDARY_ACCEPTOR"/>.
        /// </summary>
        /// <returns>the primary host name.</returns>
        string PrimaryHostName { get; }
    }
}
