using System;
using EvteNex.DiffusionCore.Connection.Connectors;
using NLog;

namespace EvteNex.ClientInterface.Connection.Activity.Monitor
{
  /// <summary>
  /// This class provides an activity monitor that also reacts to failed
  /// connections.
  /// </summary>
  internal sealed class ConnectionActivityMonitorFactory : IConnectionActivityMonitorFactory
  {
    /// <summary>
    /// Logger for this class
    /// </summary>
    private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Factor by which the monitor timeout is calculated from server setting.
    /// </summary>
    private static readonly double MONITOR_TIMEOUT_FACTOR = 2;

    /// <see cref="IConnectionActivityMonitorFactory.Create(IClientConnection)"/>
    public IConnectionActivityMonitor Create(IClientConnection connection)
    {
      // The timeout is twice the server ping period: a period of 5000 ms gives an idle timeout of
      // 10 seconds.
      return new ConnectionActivityMonitor(
          TimeSpan.FromMilliseconds(
            connection.LastResponse.SystemPingPeriod * MONITOR_TIMEOUT_FACTOR),
          () =>
          {
            LOG.Info(
                "The connection activity monitor has detected that the connection '{0}' " +
                "has been idle and it has been closed, attempting to recover.",
                connection.ClientId);

            // The idle action only reports the timeout; recovery is left to the connection.
            connection.NotifyTimeout();
          });
    }
  }
}
