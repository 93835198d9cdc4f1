namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This builder class is used to build <see cref="ISecondaryAcceptor"/> instances.
    /// </summary>
    public interface ISecondaryAcceptorBuilder : ISecondaryBuilder<ISecondaryAcceptorBuilder>, IRemoteServerBuilder<ISecondaryAcceptorBuilder>
    {
        /// <summary>
        /// Builds the <see cref="ISecondaryAcceptor"/> instance.
        /// </summary>
        /// <param name="name">the remote server name.</param>
        /// <param name="primaryHostName">the primary host name.</param>
        /// <returns>the newly built instance.</returns>
        ISecondaryAcceptor Build(string name, string primaryHostName);
    }
}
