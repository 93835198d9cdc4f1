using System;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Connection.Activity.Monitor
{
    /// <summary>
    /// The implementation fo <see cref="IConnectionActivityMonitor"/>.
    /// </summary>
    internal sealed class ConnectionActivityMonitor : IConnectionActivityMonitor
    {
        /// <summary>
        /// The timeout after which the client will consider itself to be disconnected from the server.
        /// </summary>
        private readonly TimeSpan pingTimeout;

        /// <summary>
        /// The <see cref="Action"/> to be invoked if an idle link is detected.
        /// </summary>
        private readonly Action idleAction;

        /// <summary>
        /// The class lock object.
        /// </summary>
        private readonly object classLock = new object();

        /// <summary>
        /// The <see cref="CancellationTokenSource">current token</see>.
        /// </summary>
        private CancellationTokenSource currentToken;

        /// <summary>
        /// The <see cref="Task">current task</see>.
        /// </summary>
        private Task currentTask;

        /// <inheritdoc cref="IConnectionActivityMonitor"/>
        public ConnectionActivityMonitor(TimeSpan pingTimeout, Action idleAction)
        {
            this.pingTimeout = pingTimeout;
            this.idleAction = idleAction;

            // Schedule a task to determine link status
            ScheduleTask();
        }

        /// <inheritdoc/>
        public void OnSystemPing()
        {
            lock (classLock)
            {
                // A null task means Shutdown has run, so later pings must not start a new timer.
                if (currentTask != null)
                {
                    // Cancel the previous task
                    currentToken.Cancel();

                    // And schedule a replacement task
                    ScheduleTask();
                }
            }
        }

        /// <inheritdoc/>
        public void Shutdown()
        {
            lock (classLock)
            {
                // Cancel the outstanding task
                currentToken.Cancel();
                currentTask = null;
            }
        }

        /// <summary>
        /// Schedules a new <see cref="Task"/> to run after the ping timeout has expired.
        /// </summary>
        private void ScheduleTask()
        {
            // Each timer gets a fresh token, because a cancelled source stays cancelled and cannot
            // serve the replacement.
            currentToken = new CancellationTokenSource();
            // NotOnCanceled makes a cancelled delay skip idleAction. Each ping cancels the pending
            // delay and starts a new one, so idleAction runs only after a full pingTimeout with no
            // ping.
            currentTask = Task.Delay(pingTimeout, currentToken.Token)
                .ContinueWith(antecedent => {

                    // Timeout...
                    if (idleAction != null)
                    {
                        idleAction();
                    }

                }, TaskContinuationOptions.NotOnCanceled);
        }
    }
}
