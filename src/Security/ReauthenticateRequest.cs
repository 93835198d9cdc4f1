/*
 * Immutable re-authentication request carrying a principal, credentials and a map of session
 * properties to update; null is rejected for all three, and equality treats the map as an
 * unordered set of key-value pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// Request to re-authenicate a session.
    /// </summary>
    /// <seealso cref="ReauthenticateRequestSerializer" />
    /// <seealso cref="ReauthenticateResponse" />
    internal sealed class ReauthenticateRequest
    {
        /// <summary>
        /// Gets the principal.
        /// </summary>
        public string Principal { get; }

        /// <summary>
        /// Gets the credentials
        /// </summary>
        public ICredentials Credentials { get; }

        /// <summary>
        /// Gets the session properties to be updated.
        /// </summary>
        public IReadOnlyDictionary<string, string> ProposedSessionProperties { get; }

        public ReauthenticateRequest(string principal, ICredentials credentials, IReadOnlyDictionary<string, string> proposedSessionProperties)
        {
            Principal = principal ?? throw new ArgumentNullException(nameof(principal));
            Credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            ProposedSessionProperties = proposedSessionProperties ?? throw new ArgumentNullException(nameof(proposedSessionProperties));
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            var t = obj as ReauthenticateRequest;
            // Maps are equal when their counts match and no entry of this map is missing from the
            // other, by key-and-value pair equality; as dictionary keys are unique, order is
            // ignored. Example: {a:1,b:2} against {b:2,a:1} is equal, while {a:1,b:2} against
            // {a:1,b:3} leaves {b:2} from Except, so false.
            return t != null
                && Principal == t.Principal
                && Credentials.Equals(t.Credentials)
                && ProposedSessionProperties.Count == t.ProposedSessionProperties.Count
                && !ProposedSessionProperties
                    .Except(t.ProposedSessionProperties)
                    .Any();
        }

        public override int GetHashCode()
        {
            // Folds a hash of the property map with those of the principal and credentials,
            // covering every field Equals compares.
            return HashCode.Combine(Principal.GetHashCode(), Credentials.GetHashCode(), HashCode.GetKeyValueHashCode(ProposedSessionProperties));
        }

        public override string ToString()
        {
            // Each property renders as {key : value}, separated by commas, e.g.
            // ProposedSessionProperties={k : v}, {k2 : v2}]; an empty map leaves
            // ProposedSessionProperties=].
            return "ReauthenticateRequest [Principal=" + Principal + ", Credentials=" + Credentials
                + ", ProposedSessionProperties=" + String.Join(", ",
                    ProposedSessionProperties.Select(x => "{" + x.Key + " : " + x.Value + "}")) + "]";
        }
    }
}
