/*
 * Holds the extra roles and extra string properties that come with a successful authentication. It
 * compares and hashes instances by value and renders them as readable text. Both collections are
 * required and are stored as given, by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Client.Security.Authentication;

namespace EvteNex.ClientInterface.Authentication
{
    /// <summary>
    /// A simple authentication result.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal class AuthenticationResult : IAuthenticationResult
    {
        /// <inheritdoc />
        public IReadOnlyCollection<string> AdditionalRoles { get; }

        /// <inheritdoc />
        public IReadOnlyDictionary<string, string> AdditionalProperties { get; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AuthenticationResult(IReadOnlyCollection<string> roles, IReadOnlyDictionary<string, string> properties)
        {
            // Null is rejected for either collection, so Equals, GetHashCode and ToString never
            // need null checks.
            AdditionalRoles = roles ?? throw new ArgumentNullException(nameof(roles));
            AdditionalProperties = properties ?? throw new ArgumentNullException(nameof(properties));
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (!(obj is AuthenticationResult other))
            {
                return false;
            }

            // Roles are compared in enumeration order, so the same roles in a different order are
            // unequal. Properties are compared as sets of key/value pairs: the counts must match
            // and no pair of this map may be missing from the other. For example, {a=1} and {a=2}
            // differ because the pair a=1 is left over.
            return AdditionalRoles.SequenceEqual(other.AdditionalRoles)
                && AdditionalProperties.Count == other.AdditionalProperties.Count
                && !AdditionalProperties.Except(other.AdditionalProperties).Any();
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash is built from the same two collections that Equals compares, roles first
            // and then properties.
            return HashCode.Combine(new int[]
            {
                HashCode.GetValueHashCode<string>(AdditionalRoles),
                HashCode.GetKeyValueHashCode<string, string>(AdditionalProperties)
            });
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Yields text such as { AdditionalRoles=[r1, r2], AdditionalProperties=[{ Name=k,
            // Value=v }] }; empty collections give empty brackets.
            StringBuilder builder = new StringBuilder("{ AdditionalRoles=[")
                .Append(string.Join(", ", AdditionalRoles))
                .Append("], AdditionalProperties=[")
                .Append(string.Join(", ", AdditionalProperties.Select(x => "{ Name=" + x.Key + ", Value=" + x.Value + " }")))
                .Append("] }");
            return builder.ToString();
        }
    }
}
