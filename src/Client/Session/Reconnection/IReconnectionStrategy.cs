using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Session.Reconnection
{
    /// <summary>
    /// Reconnection strategy.
    /// </summary>
    public interface IReconnectionStrategy
    {
        /// <summary>
        ///     Performs a reconnection attempt.
        /// </summary>
        /// <param name="reconnectionAttempt">
        ///     The reconnection attempt to be started and aborted as required.
        /// </param>
        /// <returns>
        ///     Task that can be used to wait for completion of the reconnection attempt or to be
        ///     notified of a reconnection attempt timeout.
        /// </returns>
        /// <seealso cref="IReconnectionAttempt"/>
        Task PerformReconnection(IReconnectionAttempt reconnectionAttempt);
    }
}
