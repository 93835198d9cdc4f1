using System;

namespace EvteNex.ClientInterface.Client.Security.Authentication
{
    /// <summary>
    /// Represents the methods available to respond to authentication requests. This callback
    /// is explicitly non-blocking.
    /// </summary>
    /// <seealso cref="IAuthenticationHandler"/>
    [Obsolete("Use the IAuthenticatorCallback interface instead. This interface will be removed in a future release.")]
    public interface IAuthenticationHandlerCallback
    {
        /// <summary>
        /// Allow authentication. This method will respond to the pending request permitting
        /// the authentication and providing an empty result.
        /// </summary>
        void Allow();

        /// <summary>
        /// Allow authentication. This method will respond to the pending request permitting
        /// the authentication and including the given authentication result.
        /// </summary>
        /// <param name="result">The result to use after an allow.</param>
        void Allow(IAuthenticationResult result);

        /// <summary>
        /// Abstain from authentication. This method will respond to the pending request
        /// indicating that the authenticator is unwilling to make a decision.
        /// If an Abstain decision is made, the authentication attempt will fall back
        /// to checking the internal control repository.
        /// </summary>
        void Abstain();

        /// <summary>
        /// Deny authentication. This method will respond to the pending request indicating
        /// that the authentication should be denied.
        /// </summary>
        void Deny();
    }
}
