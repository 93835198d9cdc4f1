using System.Net.Sockets;

namespace EvteNex.DiffusionCore.Connection
{
    /// <summary>
    /// Object represent proxy connector that provides handshake mechanism to connect to diffusion server threw proxy.
    /// Once the handshake is done resultant socket connection with the server is returned.
    /// </summary>
    internal interface IProxyConnector
    {
        /// <summary>
        /// Perform a proxy handshake sequence and return a socket connection
        /// with diffusion server.
        /// </summary>
        /// <param name="serverDetails">diffusion server network address</param>
        /// <returns>
        /// connected ( and authenticated if required by the proxy) socket to diffusion server
        /// </returns>
        Socket DoHandshake(ServerDetails serverDetails);
    }
}
