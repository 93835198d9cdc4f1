using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Connection.Network
{
    /// <summary>
    ///     A factory for network connections.
    /// </summary>
    internal interface INetworkConnectionFactory
    {
        /// <summary>
        ///     Connects to the server.
        /// </summary>
        /// <param name="socketFactory">The socket factory.</param>
        /// <param name="connectionAttributes">The connection attributes.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The network connection.</returns>
        Task<INetworkConnection> ConnectAsync(ISocketFactory socketFactory, ConnectionAttributes connectionAttributes,
            CancellationToken cancellationToken);
    }
}
