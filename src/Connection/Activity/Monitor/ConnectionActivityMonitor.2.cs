using System;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Connection.Activity.Monitor
{
  /// <summary>
  /// This class provides an monitor that handles connection activity.
  /// </summary>
  internal sealed class ConnectionActivityMonitor : IConnectionActivityMonitor
  {
    /// <summary>
    /// How long to wait without receiving a system ping before acting.
    /// </summary>
    private readonly TimeSpan pingTimeout;

    /// <summary>
    /// The action to perform if idle for the specified duration.
    /// </summary>
    private readonly Action idleAction;

    /// <summary>
    /// Indicates the current token in use.
    /// </summary>
    private CancellationTokenSource currentToken;

    /// <summary>
    /// Indicates the current task in use.
    /// </summary>
    private Task currentTask;

    /// <summary>
    /// Lock guarding access to the internal state of the class.
    /// </summary>
    private readonly object classLock = new object();

    /// <summary>
    /// Construct a new <see cref="ConnectionActivityMonitor"/> object.
    /// </summary>
    /// <param name="pingTimeout">
    /// How long to wait without receiving a system ping before acting.
    /// </param>
    /// <param name="idleAction">
    /// The action to perform if idle for the specified duration.
    /// </param>
    public ConnectionActivityMonitor(TimeSpan pingTimeout, Action idleAction)
    {
      this.pingTimeout = pingTimeout;
      this.idleAction = idleAction;

      // The timeout starts at construction, so a connection with no pings at all still triggers
      // the idle action.
      ScheduleTask();
    }

    /// <see cref="IConnectionActivityMonitor.OnSystemPing()"/>
    public void OnSystemPing()
    {
      lock (classLock)
      {
        // A null task means Shutdown has already run; pings after that must not restart the timer.
        if (currentTask != null)
        {
          // Cancelling the old delay stops its continuation, which is marked NotOnCanceled, before
          // a fresh full-length delay starts.
          currentToken.Cancel();
          ScheduleTask();  // Reschedule the timeout
        }
      }
    }

    /// <see cref="IConnectionActivityMonitor.Shutdown()"/>
    public void Shutdown()
    {
      lock (classLock)
      {
        // A delay that has already fired and is running the idle action is not stopped by this
        // cancel.
        currentToken.Cancel();
        currentTask = null;
      }
    }

    /// <summary>
    /// Schedule the task, to call the idle action if there is no ping within
    /// the ping timeout.
    /// </summary>
    private void ScheduleTask()
    {
      currentToken = new CancellationTokenSource();
      // The continuation runs on a thread-pool thread, not under classLock.
      currentTask = Task.Delay(pingTimeout, currentToken.Token)
        .ContinueWith(
          (antecedent) =>
          {
            if (idleAction != null)
            {
              idleAction();
            }
          },
          TaskContinuationOptions.NotOnCanceled);
    }
  }
}
