using System;
using NLog;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// Session Error Handler that raises an event for each session error.
    /// Note that this handler does not kill the session.
    /// </summary>
    public class InternalErrorHandler : ISessionErrorHandler
    {
        public event EventHandler<SessionErrorHandlerEventArgs> OnNotifyError;

        public void NotifyError(ISessionError error)
        {
            // With no subscribers, errors are dropped silently.
            if (OnNotifyError != null)
            {
                OnNotifyError(this, new SessionErrorHandlerEventArgs(error));
            }
        }
    }
}
