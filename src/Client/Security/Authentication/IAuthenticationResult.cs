using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Security.Authentication
{
    /// <summary>
    /// Represents the data presented alongside a successful authentication attempt. This
    /// interface is not designed to be directly implemented but instead is provided with
    /// an existing implementation.
    /// </summary>
    /// <seealso cref="IAuthenticationResultSource"/>
    [Obsolete("Not needed for the new IAuthenticator interface. This interface will be removed in a future release.")]
    public interface IAuthenticationResult
    {
        /// <summary>
        /// Get the roles that have been applied to the client that has connected to the server. These
        /// roles are added to any roles supplied as a consequence of the `ASSIGN` command applied to
        /// the principal.
        /// </summary>
        /// <returns>The additional roles which have been applied to the principal.</returns>
        IReadOnlyCollection<string> AdditionalRoles { get; }

        /// <summary>
        /// Get the client properties that have been stored on the server and are provided to the server
        /// when the client subsequently connects.
        /// </summary>
        /// <returns>The additional properties which have been applied to the principal.</returns>
        IReadOnlyDictionary<string, string> AdditionalProperties { get; }
    }
}
