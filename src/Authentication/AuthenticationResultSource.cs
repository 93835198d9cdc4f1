/*
 * Builds authentication results fluently, starting from the lazily created EMPTY instance. Each
 * With call that adds data copies the current collections, merges the input and returns a new
 * instance, leaving the receiver unchanged. Roles merge as a set union; properties merge so that
 * later values replace earlier ones for the same key. The constructor is private, so instances
 * come only from EMPTY and the With methods.
 */
using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Security.Authentication;

namespace EvteNex.ClientInterface.Authentication
{
    /// <summary>
    /// Concrete implementation of the authentication result source containing no authentication data.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class AuthenticationResultSource : AuthenticationResult, IAuthenticationResultSource
    {
        /// <summary>
        /// A static construction for an empty authentication result source.
        /// </summary>
        public static readonly Lazy<AuthenticationResultSource> EMPTY = new Lazy<AuthenticationResultSource>(
            () => new AuthenticationResultSource(new HashSet<string>(), new Dictionary<string, string>()));

        /// <summary>
        /// Private constructor.
        /// </summary>
        private AuthenticationResultSource(IReadOnlyCollection<string> roles, IReadOnlyDictionary<string, string> properties) : base(roles, properties) {}

        /// <inheritdoc />
        public IAuthenticationResultSource WithRoles(params string[] roles)
        {
            if (roles == null)
            {
                throw new ArgumentNullException(nameof(roles));
            }
            else if (roles.Length == 0)
            {
                // An empty array adds nothing, so the same instance is returned without copying.
                return this;
            }

            // Copying into a HashSet drops duplicates: existing {a} combined with new a and b
            // gives {a, b}, and the receiver's set is not touched.
            var mergedRoles = new HashSet<string>(AdditionalRoles);
            mergedRoles.UnionWith(roles);
            return new AuthenticationResultSource(mergedRoles, AdditionalProperties);
        }

        /// <inheritdoc />
        public IAuthenticationResultSource WithProperty(string key, string value)
        {
            // Both key and value are checked before any copying is done, so a failed call leaves
            // nothing half built.
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            else if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // The capacity leaves room for exactly one new key.
            var mergedProperties = new Dictionary<string, string>(AdditionalProperties.Count + 1);
            foreach (var property in AdditionalProperties)
            {
                mergedProperties[property.Key] = property.Value;
            }
            // Assigned after the copy, so it replaces any existing value for the key: {k=1} with
            // k=2 yields {k=2}.
            mergedProperties[key] = value;

            return new AuthenticationResultSource(AdditionalRoles, mergedProperties);
        }

        /// <inheritdoc />
        public IAuthenticationResultSource WithProperties(IReadOnlyDictionary<string, string> properties)
        {
            if (properties == null)
            {
                throw new ArgumentNullException(nameof(properties));
            }
            else if (properties.Count == 0)
            {
                // Empty input returns this same instance, as WithRoles does.
                return this;
            }

            var mergedProperties = new Dictionary<string, string>(AdditionalProperties.Count + properties.Count);
            foreach (var property in AdditionalProperties)
            {
                mergedProperties[property.Key] = property.Value;
            }
            // Incoming pairs are written after the existing ones, so they win on key clashes:
            // {a=1, b=2} merged with {b=3} gives {a=1, b=3}.
            foreach (var property in properties)
            {
                mergedProperties[property.Key] = property.Value;
            }

            return new AuthenticationResultSource(AdditionalRoles, mergedProperties);
        }
    }
}
