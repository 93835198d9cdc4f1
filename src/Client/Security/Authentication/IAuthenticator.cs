using System.Collections.Generic;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Security.Authentication
{
    /// <summary>
    ///     An authenticator that is able to check a user name and password for validity.
    /// </summary>
    /// <remarks>
    ///     This interface describes a configured authentication policy.
    /// </remarks>
    public interface IAuthenticator
    {
        /// <summary>
        ///     Authenticate a user.
        /// </summary>
        /// <param name="principal">principal</param>
        /// <param name="credentials">The users credentials (password or certificate)</param>
        /// <param name="sessionProperties">IMMUTABLE: Properties of the session that have been set.</param>
        /// <param name="proposedProperties">IMMUTABLE: Requests from client to update session properties.</param>
        /// <param name="callback">A callback to inform server whether or not the client session is accepted</param>
        void Authenticate(string principal, ICredentials credentials,
            IReadOnlyDictionary<string, string> sessionProperties,
            IReadOnlyDictionary<string, string> proposedProperties, IAuthenticatorCallback callback);
    }

    /// <summary>
    /// Passed to IAuthenticator.Authenticate, which reports its decision through these methods
    /// instead of a return value.
    /// </summary>
    public interface IAuthenticatorCallback
    {
        void Allow();

        /// <summary>
        /// Overload of Allow that also hands back a dictionary of session properties.
        /// </summary>
        void Allow(IReadOnlyDictionary<string, string> properties);

        void Abstain();

        void Deny();
    }
}
