using NLog;


namespace EvteNex.ClientInterface.Client.Callbacks {

    /// <summary>
    /// Default Context Callbacks. Context callbacks that have an associated context
    /// may use the methods of this class as a basis for their own implementations.
    /// This class has the correct implementation of the <code>OnError(TContext, ErrorReason)</code> method,
    /// that merely logs to the named logger from NLog, at warning level, the context and error information.
    /// </summary>
    /// <typeparam name="TContext">The type of object used as a context.</typeparam>
    /// <seealso cref="IContextCallback{TContext}"/>
    public class DefaultContextCallback<TContext> : IContextCallback<TContext> {

        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();


        /// <inheritdoc />
        public virtual void OnError(TContext context, ErrorReason errorReason) {
            // The context is formatted by NLog, so a null context is logged without causing an
            // exception.
            LOG.Warn("{0} - Error received : Reason={1}, Context={2}.", this, errorReason, context);
        }
    }
}
