using NLog;
using EvteNex.ClientInterface.Client.Callbacks;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    ///  An abstract default implementation of the <see cref="ICallback"/> callback with context. 
    ///  Clients who create callback subscriptions should typically extend this class and only
    ///  override the methods they require, rather the implement the interface directly.
    /// </summary>  
    /// <seealso cref="IContextStream{TContext}"/>
    [System.Obsolete("Will be removed in a future release.")]
    public class ContextStreamDefault<TContext> : ContextCallbackDefault<TContext>, IContextStream<TContext>
    {
        // ReSharper disable once InconsistentNaming
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Same as the non-context stream default, except that the context given at registration is
        /// added to the Debug log line. Nothing else happens on close.
        /// </summary>
        public virtual void OnClose(TContext context)
        {
            LOG.Debug("{0} - Stream closed : Context={1}.", this, context);
        }
    }
}
