/*
 * Holds a security configuration as an immutable value: role names for anonymous sessions and for
 * named sessions, the defined roles, and the isolated paths. The constructor rejects null for all
 * four collections. Equality compares each collection in order, so the same roles listed in a
 * different order make two configurations unequal, while each pair of roles is compared with that
 * role's own Equals. GetHashCode draws on the same four collections, and ToString lists them on
 * one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// Implementation of <see cref="ISecurityConfiguration"/>
    /// </summary>
    internal sealed class SecurityConfiguration : ISecurityConfiguration
    {
        /// <summary>
        /// List of roles assigned to anonymous sessions.
        /// </summary>
        public IReadOnlyCollection<string> RolesForAnonymousSessions { get; }

        /// <summary>
        /// Collection of roles assigned to named sessions.
        /// </summary>
        public IReadOnlyCollection<string> RolesForNamedSessions { get; }

        /// <summary>
        /// Collection of defined <see cref="IRole"/>.
        /// </summary>
        public IReadOnlyCollection<IRole> Roles { get; }

        /// <summary>
        /// Collection of isolated paths.
        /// </summary>
        public IReadOnlyCollection<string> IsolatedPaths { get; }

        public SecurityConfiguration(
            IReadOnlyCollection<string> anonymousRoles,
            IReadOnlyCollection<string> namedRoles,
            IReadOnlyCollection<IRole> roles,
            IReadOnlyCollection<string> isolatedPaths)
        {
            RolesForAnonymousSessions = anonymousRoles ?? throw new ArgumentNullException(nameof(anonymousRoles));
            RolesForNamedSessions = namedRoles ?? throw new ArgumentNullException(nameof(namedRoles));
            Roles = roles ?? throw new ArgumentNullException(nameof(roles));
            IsolatedPaths = isolatedPaths ?? throw new ArgumentNullException(nameof(isolatedPaths));
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Example: roles [r1, r2] against [r2, r1] fail SequenceEqual even when each role
            // matches. When the roles are Role instances, two roles whose selector maps differ
            // only in entry order still count as equal here, because Role.Equals ignores that
            // order.
            return obj is SecurityConfiguration config
                   && RolesForAnonymousSessions.SequenceEqual(config.RolesForAnonymousSessions)
                   && RolesForNamedSessions.SequenceEqual(config.RolesForNamedSessions)
                   && Roles.SequenceEqual(config.Roles)
                   && IsolatedPaths.SequenceEqual(config.IsolatedPaths);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                HashCode.GetValueHashCode(RolesForAnonymousSessions),
                HashCode.GetValueHashCode(RolesForNamedSessions),
                HashCode.GetValueHashCode(Roles),
                HashCode.GetValueHashCode(IsolatedPaths));
        }

        public override string ToString()
        {
            // Each role is rendered with its own ToString and separated by a space, so the role
            // fields and the configuration fields share one line.
            return new StringBuilder("Roles for Anonymous Sessions=")
                .Append(string.Join(" ", RolesForAnonymousSessions))
                .Append(", Roles for Named Sessions=")
                .Append(string.Join(" ", RolesForNamedSessions))
                .Append(", Roles=")
                .Append(string.Join(" ", Roles.Select(x => x.ToString())))
                .Append(", IsolatedPaths=")
                .Append(string.Join(" ", IsolatedPaths))
                .ToString();
        }
    }
}
