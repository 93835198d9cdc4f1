namespace EvteNex.ClientInterface.Connection.Activity.Monitor
{
    /// <summary>
    ///     Monitors the activity of a connection.
    /// </summary>
    internal interface IConnectionActivityMonitor
    {
        /// <summary>
        ///     Notifies the monitor of a system ping.
        /// </summary>
        void OnSystemPing();

        /// <summary>
        ///     Shuts the monitor down.
        /// </summary>
        void Shutdown();
    }
}
