using System;
using System.Threading;

using EvteNex.DiffusionCore.Connection.Connectors;

namespace EvteNex.ClientInterface.Connection.Activity.Monitor
{
    /// <summary>
    /// The top level implementation of <see cref="ISessionActivityMonitor"/>.
    /// </summary>
    internal sealed class SessionActivityMonitor : ISessionActivityMonitor
    {
        /// <summary>
        /// The switch for disabling this helper. For internal testing only!
        /// </summary>
        public const string DISABLE_ACTIVITY_MONITOR_SWITCH = "EvteNex.ClientInterface.DisableSessionActivityMonitor";

        /// <summary>
        /// No operation monitor.
        /// </summary>
        private static readonly ISessionActivityMonitor NOOP_MONITOR = new BlankActivityMonitor();

        /// <summary>
        /// The <see cref="IConnectionActivityMonitorFactory"/>.
        /// </summary>
        private readonly IConnectionActivityMonitorFactory connectionActivityMonitorFactory;

        /// <summary>
        /// The current <see cref="IConnectionActivityMonitor"/>.
        /// </summary>
        private IConnectionActivityMonitor currentConnectionMonitor;

        /// <summary>
        /// Creates a new instance of the session activity monitor.
        /// </summary>
        /// <returns>A new session activity monitor.</returns>
        public static ISessionActivityMonitor Create(IConnectionActivityMonitorFactory connectionActivityMonitorFactory)
        {
            // Monitoring is disabled only when the switch is present and true. An absent switch
            // leaves it on.
            if (AppContext.TryGetSwitch(DISABLE_ACTIVITY_MONITOR_SWITCH, out bool disabled) && disabled)
            {
                // The no-op monitor holds no state, so one shared instance serves every session.
                return NOOP_MONITOR;
            }

            return new SessionActivityMonitor(connectionActivityMonitorFactory);
        }

        /// <summary>
        /// Creates a new instance of the activity monitor
        /// </summary>
        /// <param name="connectionActivityMonitorFactory"></param>
        private SessionActivityMonitor(IConnectionActivityMonitorFactory connectionActivityMonitorFactory)
        {
            this.connectionActivityMonitorFactory = connectionActivityMonitorFactory ?? throw new ArgumentNullException(nameof(connectionActivityMonitorFactory));
            this.currentConnectionMonitor = null;
        }

        /// <inheritdoc/>
        public void OnNewConnection(IClientConnection connection)
        {
            // Determine whether or not system ping is required
            if (connection.LastResponse.SystemPingPeriod > 0)
            {
                // Create a new connection activity monitor
                this.currentConnectionMonitor = connectionActivityMonitorFactory.Create(connection);
            }
        }

        /// <inheritdoc/>
        public void OnConnectionClosed()
        {
            // Exchange hands the old monitor to one caller only, so it is shut down at most once
            // even if closes race.
            var oldMonitor = Interlocked.Exchange(ref currentConnectionMonitor, null);
            if (oldMonitor != null)
            {
                // Shutdown the outgoing monitor
                oldMonitor.Shutdown();
            }
        }

        /// <inheritdoc/>
        public void OnSystemPing()
        {
            // Read once into a local, so a concurrent OnConnectionClosed that clears the field
            // between the check and the call cannot cause a null dereference.
            var monitor = currentConnectionMonitor;
            if (monitor != null)
            {
                monitor.OnSystemPing();
            }
        }

        /// <inheritdoc cref="ISessionActivityMonitor"/>
        private sealed class BlankActivityMonitor : ISessionActivityMonitor
        {
            /// <summary>
            /// Every call is ignored, so with the switch set no idle timeout ever fires.
            /// </summary>
            public void OnNewConnection(IClientConnection connection)
            {
                // Blank NOOP
            }

            public void OnConnectionClosed()
            {
                // Blank NOOP
            }

            public void OnSystemPing()
            {
                // Blank NOOP
            }
        }
    }
}
