using System;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Security.Authentication
{
    /// <summary>
    /// An interface to be implemented by an interface which presents
    /// system level control over client authentication.
    /// </summary>
    /// <seealso cref="IAuthenticationHandler"/>
    [Obsolete("Use the IAuthenticator interface instead. This interface will be removed in a future release.")]
    public interface IAuthenticationHandler
    {
        /// <summary>
        /// Invoked by the server when it receives a call from the client that has observed an authentication
        /// request and where this handler is currently registered and authentication scripting is not active.
        /// This method will never be called concurrently in more than one thread.
        /// </summary>
        /// <param name="principal">The principal that wishes to authenticate itself with the server.</param>
        /// <param name="credentials">The credentials presented by the client.</param>
        /// <param name="sessionDetails">The details of the session with the client.</param>
        /// <param name="callback">
        /// The callback to invoke to indicate that the principal and credentials are valid and
        /// allow the principal to authenticate with the server.
        /// </param>
        void Authenticate(string principal
            , ICredentials credentials
            , ISessionDetails sessionDetails
            , IAuthenticationHandlerCallback callback);
    }
}
