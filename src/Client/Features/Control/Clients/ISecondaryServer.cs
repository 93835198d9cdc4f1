using System.Collections.Generic;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This interface encapsulates the common components of the secondary remote server classes.
    /// </summary>
    public interface ISecondaryServer : IRemoteServer
    {
        /// <summary>
        /// Gets the URL that this remote server should connect to.
        /// </summary>
        /// <returns>the remote server URL.</returns>
        string ServerUrl { get; }

        /// <summary>
        /// Gets the principal which will be used for any
        /// connections instigated to this remote server.
        /// </summary>
        /// <returns>the principal to connect to the remote server with or <code>null</code> if not set.</returns>
        string Principal { get; }

        /// <summary>
        /// Returns options that will be used for connections instigated to this remote server.
        /// </summary>
        /// <returns>the connection options to the remote server.</returns>
        Dictionary<RemoteServerConnectionOption, string> ConnectionOptions { get; }

        /// <summary>
        /// Gets the topic selector to use when subscribing this remote server to
        /// control topics.
        /// </summary>
        /// <returns>the topic selector for missing topic notification or <code>null</code> if not set.</returns>
        string MissingTopicNotificationFilter { get; }
    }
}
