using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Connection.Network
{
    /// <summary>
    ///     A factory for connected sockets.
    /// </summary>
    internal interface ISocketFactory
    {
        /// <summary>
        ///     Creates a socket and connects it.
        /// </summary>
        /// <param name="connectionAttributes">The connection attributes.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The connected socket.</returns>
        Task<Socket> CreateAndConnectAsync(ConnectionAttributes connectionAttributes,
            CancellationToken cancellationToken);
    }
}
