using System;
using NLog;
using EvteNex.DiffusionCore.Connection.Connectors;

namespace EvteNex.ClientInterface.Connection.Activity.Monitor
{
    /// <summary>
    /// Creates new <see cref="IConnectionActivityMonitor">connection activity monitors</see>.
    /// </summary>
    internal sealed class ConnectionActivityMonitorFactory : IConnectionActivityMonitorFactory
    {
        /// <summary>
        /// Logger for the class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The time it is allowed for elapse; as a multiple of <see cref="IClientConnection.LastResponse"/>
        /// <see cref="ConnectionResponse.SystemPingPeriod">SystemPingPeriod</see>, after which the connection will
        /// be considered dead.
        /// </summary>
        private static readonly double MONITOR_TIMEOUT_FACTOR = 2.0;

        /// <inheritdoc/>
        public IConnectionActivityMonitor Create(IClientConnection connection)
        {
            // The timeout is twice the server's ping period in milliseconds, so one missed ping is
            // tolerated. For example, a period of 5000 gives a 10 second timeout.
            return new ConnectionActivityMonitor(
                TimeSpan.FromMilliseconds(connection.LastResponse.SystemPingPeriod * MONITOR_TIMEOUT_FACTOR),
                () => {
                    // Idle link
                    LOG.Info("The connection activity monitor has detected that the connection '{0}' has been idle and it has been closed, attempting to recover.", connection.ClientId);
                    // Reached only when no ping arrived in time and the monitor was not shut down.
                    connection.NotifyTimeout();
                }
            );
        }
    }
}
