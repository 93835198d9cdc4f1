using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// The feature that allows a client session to ping the server.
    /// </summary>
    public interface IPings : IFeature
    {
        /// <summary>
        /// Sends a ping request to the server.
        /// </summary>
        /// <returns>A task that completes with the <see cref="IPingDetails"/> when the server has answered.</returns>
        Task<IPingDetails> PingServerAsync();

        /// <summary>
        /// Sends a ping request to the server.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes with the <see cref="IPingDetails"/> when the server has answered.</returns>
        Task<IPingDetails> PingServerAsync(CancellationToken cancellationToken);
    }
}
