using System;
using System.Threading;
using EvteNex.DiffusionCore.Connection.Connectors;

namespace EvteNex.ClientInterface.Connection.Activity.Monitor
{
  /// <summary>
  /// This class provides an monitor used to track connection activity and
  /// invoke an action if connections have become idle.  This monitor uses
  /// an <see cref="IConnectionActivityMonitorFactory"/> to create a new
  /// <see cref="IConnectionActivityMonitor"/> instance.
  /// </summary>
  internal sealed class SessionActivityMonitor : ISessionActivityMonitor
  {
    /// <summary>
    /// The name of the switch that determines the whether the default activity
    /// monitor is disabled.
    /// </summary>
    public const string DISABLE_ACTIVITY_MONITOR_SWITCH =
        "EvteNex.ClientInterface.DisableSessionActivityMonitor";

    /// <summary>
    /// The activity monitor for the current connection.
    /// </summary>
    private IConnectionActivityMonitor currentConnectionMonitor;

    /// <summary>
    /// The factory object used to generate new <see cref="IConnectionActivityMonitor"/>
    /// instances.
    /// </summary>
    private readonly IConnectionActivityMonitorFactory connectionActivityMonitorFactory;

    /// <summary>
    /// A static (no-op) activity monitor that is passes out if the disable monitor
    /// switch is set.
    /// </summary>
    private static readonly ISessionActivityMonitor NOOP_MONITOR =
        new BlankActivityMonitor();

    /// <summary>
    /// Create a new <see cref="ISessionActivityMonitor"/> instance, or a no-op
    /// monitor if the disable monitor switch is set.
    /// </summary>
    /// <param name="connectionActivityMonitorFactory">
    /// The factory responsible for spawning connection activity monitors.
    /// </param>
    /// <returns>
    /// The initialised session activity monitor instance.
    /// </returns>
    public static ISessionActivityMonitor Create(
        IConnectionActivityMonitorFactory connectionActivityMonitorFactory)
    {
      // The AppContext switch is read once, at creation; changing it later does not affect
      // monitors already created.
      if (AppContext.TryGetSwitch(DISABLE_ACTIVITY_MONITOR_SWITCH, out bool value) && value == true)
      {
        return NOOP_MONITOR;
      }

      return new SessionActivityMonitor(connectionActivityMonitorFactory);
    }

    /// <summary>
    /// Private constructor to construct <see cref="SessionActivityMonitor"/>.
    /// </summary>
    /// <param name="connectionActivityMonitorFactory">
    /// The factory instance to create activity monitors.
    /// </param>
    private SessionActivityMonitor(IConnectionActivityMonitorFactory connectionActivityMonitorFactory)
    {
      this.connectionActivityMonitorFactory = connectionActivityMonitorFactory
          ?? throw new ArgumentNullException(nameof(connectionActivityMonitorFactory));
      currentConnectionMonitor = null;
    }

    /// <see cref="ISessionActivityMonitor.OnNewConnection(IClientConnection)"/>
    public void OnNewConnection(IClientConnection connection)
    {
      // A zero or negative period, including the -1 set for failed responses, leaves no monitor,
      // so pings are ignored.
      if (connection.LastResponse.SystemPingPeriod > 0)
      {
        // Any previous monitor is overwritten without Shutdown, so OnConnectionClosed is expected
        // to have run first.
        currentConnectionMonitor =
            connectionActivityMonitorFactory.Create(connection);
      }
    }

    /// <see cref="ISessionActivityMonitor.OnConnectionClosed()"/>
    public void OnConnectionClosed()
    {
      // The exchange makes sure that, under concurrent calls, only one caller shuts down the old
      // monitor.
      IConnectionActivityMonitor previousMonitor =
          Interlocked.Exchange(
              ref currentConnectionMonitor,
              null);
      previousMonitor?.Shutdown();
    }

    /// <see cref="ISessionActivityMonitor.OnSystemPing()"/>
    public void OnSystemPing()
    {
      // The field is copied to a local so a concurrent close cannot null it between the check and
      // the call.
      IConnectionActivityMonitor monitor = currentConnectionMonitor;
      monitor?.OnSystemPing();
    }

    /// <summary>
    /// This class provides a blank activity monitor that is a no-op to external
    /// callers.
    /// </summary>
    private sealed class BlankActivityMonitor : ISessionActivityMonitor
    {
      /// <see cref="ISessionActivityMonitor.OnNewConnection(IClientConnection)"/>
      public void OnNewConnection(IClientConnection connection)
      {
      }

      /// <see cref="ISessionActivityMonitor.OnConnectionClosed()"/>
      public void OnConnectionClosed() { }

      /// <see cref="ISessionActivityMonitor.OnSystemPing()"/>
      public void OnSystemPing() { }
    }
  }
}
