namespace EvteNex.ClientInterface.Client.Features
{
    using System;

    using NLog;

    /// <summary>
    /// Contextual callback for a request to change the principal of a session.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IChangePrincipalContextCallback<in TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// Called when the principal has been changed.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        void OnPrincipalChanged(TContext context);

        /// <summary>
        /// Called when the authentication of the new principal failed.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        void OnAuthenticationFailure(TContext context);
    }

    /// <summary>
    /// Default implementation of a contextual callback for changing the principal.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of the user-specified context object.
    /// </typeparam>
    public class ChangePrincipalContextCallbackDefault<TContext>
        : ContextCallbackDefault<TContext>, IChangePrincipalContextCallback<TContext>
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="IChangePrincipalContextCallback{TContext}.OnPrincipalChanged(TContext)"/>
        public virtual void OnPrincipalChanged(TContext context)
        {
            // The context fills the {0} slot; there is no instance label here. A null context
            // still formats without error.
            LOG.Debug("Principal changed : Context={0}", context);
        }

        /// <seealso cref="IChangePrincipalContextCallback{TContext}.OnAuthenticationFailure(TContext)"/>
        public virtual void OnAuthenticationFailure(TContext context)
        {
            // Logged at Warn, matching the non-contextual failure path, so both callback styles
            // report a failed authentication at the same level.
            LOG.Warn("Principal authentication failed : Context={0}", context);
        }
    }
}
