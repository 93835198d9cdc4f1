using EvteNex.ClientInterface.Client.Callbacks;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// A callback to invoke when opening a session.
    /// </summary>
    [System.Obsolete("Deprecated since 6.12. Use ISessionFactory.OpenAsync instead. This interface will be removed in a future release.")]
    public interface ISessionOpenContextCallback<in TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// Callback to invoke when a session has been successfully opened.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="context">the context.</param>
        /// <remarks>
        /// Implementations of <code>ISessionOpenContextCallback</code> must ensure that any long-running
        /// operations are dispatched to another thread.   The Session Thread used to deliver events
        /// to Stream implementations is shared by all streams on the same <code>ISession</code> and
        /// so blocking the Session Thread can cause unwanted problems in applications
        /// (such as spurious timeouts or reconnects).  In addition any operations that require
        /// waiting for contect from the server will result in a deadlock, so don't do that sort
        /// of thing in Session Thread callbacks.
        /// </remarks>
        void OnOpened(TContext context, ISession session);
    }
}
