using NLog;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// Default Session Error Handler that prints the session error to the
    /// log. Note that this handler does not kill the session.
    /// </summary>
    public class SessionErrorHandlerDefault : ISessionErrorHandler
    {
        private static readonly Logger LOG 
          = LogManager.GetCurrentClassLogger();

        public virtual void NotifyError(ISessionError error)
        {
            // Only logs the error; the session is left open.
            LOG.Error("Session error: {0}", error);
        }
    }
}
