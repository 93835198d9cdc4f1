using EvteNex.DiffusionCore.Connection.Connectors;

namespace EvteNex.ClientInterface.Connection.Activity.Monitor
{
    /// <summary>
    ///     A factory for connection activity monitors.
    /// </summary>
    internal interface IConnectionActivityMonitorFactory
    {
        /// <summary>
        ///     Creates a monitor for the given connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>The connection activity monitor.</returns>
        IConnectionActivityMonitor Create(IClientConnection connection);
    }
}
