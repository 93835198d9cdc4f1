using EvteNex.DiffusionCore.Connection.Connectors;

namespace EvteNex.ClientInterface.Connection.Activity.Monitor
{
    /// <summary>
    ///     Monitors the activity of a session across its connections.
    /// </summary>
    internal interface ISessionActivityMonitor
    {
        /// <summary>
        ///     Notifies the monitor of a new connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        void OnNewConnection(IClientConnection connection);

        /// <summary>
        ///     Notifies the monitor that the connection has closed.
        /// </summary>
        void OnConnectionClosed();

        /// <summary>
        ///     Notifies the monitor of a system ping.
        /// </summary>
        void OnSystemPing();
    }
}
