using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This class encapsulates the definition of a Primary Initiator remote server.
    /// </summary>
    public interface IPrimaryInitiator : IRemoteServer
    {
        /// <summary>
        /// Gets the list of URLs that this remote server will attempt to connect to.
        /// </summary>
        /// <returns>the Urls to connect to.</returns>
        List<string> Urls { get; }

        /// <summary>
        /// Gets the connector value which will be used for the remote server connections.
        /// </summary>
        /// <returns>the connector value.</returns>
        string Connector { get; }

        /// <summary>
        /// Gets the retry delay which is used when the connection attempts fail.
        ///
        /// <para>
        /// The default retry delay is 5000 milliseconds if not specified.
        /// </para>
        /// </summary>
        /// <returns>the retry delay in milliseconds.</returns>
        int RetryDelay { get; }
    }
}
