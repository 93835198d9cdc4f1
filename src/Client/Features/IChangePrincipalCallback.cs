namespace EvteNex.ClientInterface.Client.Features
{
    using System;

    using NLog;

    /// <summary>
    /// Callback for a request to change the principal of a session.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IChangePrincipalCallback : ICallback
    {
        /// <summary>
        /// Called when the principal has been changed.
        /// </summary>
        void OnPrincipalChanged();

        /// <summary>
        /// Called when the authentication of the new principal failed.
        /// </summary>
        void OnAuthenticationFailure();
    }

    /// <summary>
    /// Default implementation of a callback for changing the principal.
    /// </summary>
    public class ChangePrincipalCallbackDefault : CallbackDefault, IChangePrincipalCallback
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="IChangePrincipalCallback.OnPrincipalChanged()"/>
        public virtual void OnPrincipalChanged()
        {
            // This message carries no instance label, unlike most defaults here. Messages from
            // different callbacks cannot be told apart except by logger name.
            LOG.Debug("Principal changed.");
        }

        /// <seealso cref="IChangePrincipalCallback.OnAuthenticationFailure()"/>
        public virtual void OnAuthenticationFailure()
        {
            // An authentication failure is logged at Warn so it shows without Debug enabled.
            // Nothing is thrown, so the caller is not told beyond this log.
            LOG.Warn("Principal authentication failed.");
        }
    }
}
