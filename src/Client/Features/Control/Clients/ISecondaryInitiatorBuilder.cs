using System.Diagnostics.CodeAnalysis;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This builder class is used to build <see cref="ISecondaryInitiator"/> instances.
    /// </summary>
    public interface ISecondaryInitiatorBuilder : ISecondaryBuilder<ISecondaryInitiatorBuilder>, IRemoteServerBuilder<ISecondaryInitiatorBuilder>
    {
        /// <summary>
        /// Builds the <see cref="ISecondaryInitiator"/> instance.
        /// </summary>
        /// <param name="name">the remote server name.</param>
        /// <param name="url">the url to connect to.</param>
        /// <returns>the newly built instance.</returns>
        ISecondaryInitiator Build(string name, string url);
    }
}
