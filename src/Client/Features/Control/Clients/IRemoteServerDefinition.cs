using EvteNex.DiffusionCore.Client.Types;

// ReSharper disable once CheckNamespace
namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This class encapsulates the definition of a remote server where
    /// <see cref="RemoteServerType"/> can be either primary or secondary. Primary
    /// connections are used when data for a topic is available in another
    /// Diffusion instance. A secondary connection is used when this Diffusion
    /// instance only contains a proxy topic, i.e. no topic value.
    /// <para>
    /// This class should not be instantiated directly, instead the
    /// <see cref="ISecondaryInitiatorBuilder.Build"/> method should be used.
    /// </para>
    /// </summary>
    public interface IRemoteServerDefinition : IRemoteServer
    {
        /// <summary>
        /// Gets the credentials which will be used for any connections instigated
        /// to this remote server.
        /// </summary>
        /// <returns>the credentials to connect to the remote server with.</returns>
        ICredentials GetCredentials();
    }
}
