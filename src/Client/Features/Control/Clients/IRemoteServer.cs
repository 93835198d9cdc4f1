using System;
using System.Collections.Generic;
using EvteNex.DiffusionCore.Client.Types;

// ReSharper disable once CheckNamespace
namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This class encapsulates the definition of a remote server where
    /// <see cref="RemoteServerType"/> can be
    /// either primary or secondary. Primary connections are used when data for a topic is
    /// available in another Diffusion instance. A secondary connection is used when this
    /// Diffusion instance only contains a proxy topic, i.e. no topic value.
    /// <para>
    /// This class should not be instantiated directly, instead the
    /// <see cref="ISecondaryInitiatorBuilder.Build"/> method should be used.
    /// </para>
    /// </summary>
    public interface IRemoteServer
    {
        /// <summary>
        /// Gets the type of remote server connection being configured.
        /// </summary>
        /// <returns>the remote server type.</returns>
        RemoteServerType RemoteServerType { get; }

        /// <summary>
        /// Gets the name of this remote server instance.
        /// </summary>
        /// <returns>the name of this remote server.</returns>
        string Name { get; }

        /// <summary>
        /// Gets the URL that this remote server should connect to.
        /// </summary>
        /// <remarks>
        /// Deprecated since 6.9. For backwards compatibility this method is retained for secondary initiator compatibility but will be removed at a future release.
        /// </remarks>
        /// <returns>the remote server URL.</returns>
        [Obsolete("Deprecated since 6.9. For backwards compatibility this method is retained for secondary initiator compatibility but will be removed at a future release.")]
        string ServerUrl { get; }

        /// <summary>
        /// Gets the principal which will be used for any
        /// connections instigated to this remote server.
        /// </summary>
        /// <remarks>
        /// Deprecated since 6.9. For backwards compatibility this method is retained for secondary initiator compatibility but will be removed at a future release.
        /// </remarks>
        /// <returns>the principal to connect to the remote server with or <code>null</code> if not set.</returns>
        [Obsolete("Deprecated since 6.9. For backwards compatibility this method is retained for secondary initiator compatibility but will be removed at a future release.")]
        string Principal { get; }

        /// <summary>
        /// Returns options that will be used for connections instigated to this remote server.
        /// </summary>
        /// <remarks>
        /// Deprecated since 6.9. For backwards compatibility this method is retained for secondary initiator compatibility but will be removed at a future release.
        /// </remarks>
        /// <returns>the connection options to the remote server.</returns>
        [Obsolete("Deprecated since 6.9. For backwards compatibility this method is retained for secondary initiator compatibility but will be removed at a future release.")]
        Dictionary<RemoteServerConnectionOption, string> ConnectionOptions { get; }

        /// <summary>
        /// Gets the topic selector to use when subscribing this remote server to
        /// control topics.
        /// </summary>
        /// <remarks>
        /// Deprecated since 6.9. For backwards compatibility this method is retained for secondary initiator compatibility but will be removed at a future release.
        /// </remarks>
        /// <returns>the topic selector for missing topic notification or <code>null</code> if not set.</returns>
        [Obsolete("Deprecated since 6.9. For backwards compatibility this method is retained for secondary initiator compatibility but will be removed at a future release.")]
        string MissingTopicNotificationFilter { get; }
    }
}
