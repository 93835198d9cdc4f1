/*
 * Immutable value pairing a principal name with credentials; the constructor rejects null for
 * both, which lets Equals, GetHashCode and ToString use them without checks.
 */
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.ClientInterface.Session;
using System;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// Request to re-authenicate a session.
    /// </summary>
    /// <seealso cref="ChangePrincipalRequestSerializer" />
    /// <seealso cref="ChangePrincipalResponse" />
    internal sealed class ChangePrincipalRequest
    {
        /// <summary>
        /// Gets the principal.
        /// </summary>
        public string Principal { get; }

        /// <summary>
        /// Gets the credentials
        /// </summary>
        public ICredentials Credentials { get; }

        public ChangePrincipalRequest(string principal, ICredentials credentials)
        {
            Principal = principal ?? throw new ArgumentNullException(nameof(principal));
            Credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
        }

        /// <summary>
        /// Equal when both are this type with the same principal text and credentials that compare
        /// equal by their own Equals; any other type or null gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            var c = obj as ChangePrincipalRequest;
            return c != null
                && Principal == c.Principal
                && Credentials.Equals(c.Credentials);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields Equals compares, so equal requests hash alike.
            return HashCode.Combine(Principal.GetHashCode(), Credentials.GetHashCode());
        }

        public override string ToString()
        {
            // Principal and credentials joined by a comma and a space, the credentials rendered by
            // their own ToString.
            return Principal + ", " + Credentials;
        }
    }
}
