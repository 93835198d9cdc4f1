using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// Remote servers are addressed by name. CheckRemoteServerAsync and RemoveRemoteServerAsync
    /// take only the name, so a name identifies one remote server. CreateRemoteServerAsync takes a
    /// template built by IPrimaryInitiatorBuilder, ISecondaryInitiatorBuilder or
    /// ISecondaryAcceptorBuilder. For a primary initiator, the retry delay defaults to 5000
    /// milliseconds unless the builder sets it. ListRemoteServersAsync completes with a mutable
    /// List. Every operation has an overload taking a CancellationToken.
    /// </summary>
    public interface IRemoteServers : IFeature
    {
        /// <summary>
        /// Create a remote server based on a given <see cref="IRemoteServer"/> template.
        /// </summary>
        /// <param name="remoteServer">the remote server.</param>
        /// <returns>{@link Task{IRemoteServer}}}</returns>
        Task<IRemoteServer> CreateRemoteServerAsync(IRemoteServer remoteServer);

        /// <summary>
        /// Create a remote server based on a given <see cref="IRemoteServer"/> template.
        /// </summary>
        /// <param name="remoteServer">the remote server.</param>
        /// <param name="cancellationToken">the CancellationToken.</param>
        /// <returns>{@link Task{IRemoteServer}}}</returns>
        Task<IRemoteServer> CreateRemoteServerAsync(IRemoteServer remoteServer,
            CancellationToken cancellationToken);

        /// <summary>
        /// List all remote servers of this Diffusion instance.
        /// </summary>
        /// <returns>{@link Task{List{IRemoteServer}}}</returns>
        Task<List<IRemoteServer>> ListRemoteServersAsync();

        /// <summary>
        /// List all remote servers of this Diffusion instance.
        /// </summary>
        /// <param name="cancellationToken">the CancellationToken.</param>
        /// <returns>{@link Task{List{IRemoteServer}}}</returns>
        Task<List<IRemoteServer>> ListRemoteServersAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Check whether the remote server denoted by the given
        /// <see cref="IRemoteServerDefinition.Name" /> is currently connected.
        /// </summary>
        /// <param name="name">the remote name.</param>
        /// <returns>{@link Task{ICheckRemoteServerResult}}</returns>
        Task<ICheckRemoteServerResult> CheckRemoteServerAsync(string name);

        /// <summary>
        /// Check whether the remote server denoted by the given
        /// <see cref="IRemoteServerDefinition.Name" /> is currently connected.
        /// </summary>
        /// <param name="name">the remote name.</param>
        /// <param name="cancellationToken">the CancellationToken.</param>
        /// <returns>{@link Task{ICheckRemoteServerResult}}</returns>
        Task<ICheckRemoteServerResult> CheckRemoteServerAsync(string name, CancellationToken cancellationToken);

        /// <summary>
        /// Remove the remote server with a given name.
        /// </summary>
        /// <param name="name">the remote name.</param>
        /// <returns>{@link Task{object}}</returns>
        Task<object> RemoveRemoteServerAsync(string name);

        /// <summary>
        /// Remove the remote server with a given name.
        /// </summary>
        /// <param name="name">the remote name.</param>
        /// <param name="cancellationToken">the CancellationToken.</param>
        /// <returns>{@link Task{object}}</returns>
        Task<object> RemoveRemoteServerAsync(string name, CancellationToken cancellationToken);
    }
}
