/*
 * Holds a security configuration as three immutable lists: role names for anonymous sessions, role
 * names for named sessions, and the role definitions. Two instances are equal when all three lists
 * hold equal elements in the same order. The hash and the display string are built from the same
 * three lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    internal class SecurityConfiguration : ISecurityConfiguration
    {
        public SecurityConfiguration(
            IEnumerable<string> rolesForAnonymousSessions,
            IEnumerable<string> rolesForNamedSessions,
            IList<IRole> roles)
        {
            // Only roles is checked here. The two name sequences go straight to
            // ImmutableList.CreateRange, which throws ArgumentNullException for null.
            if (roles == null)
            {
                throw new ArgumentNullException(nameof(roles));
            }

            // Copying into immutable lists means later changes to the caller's collections do not
            // show here.
            RolesForAnonymousSessions = Collections.Immutable.ImmutableList.CreateRange(rolesForAnonymousSessions);
            RolesForNamedSessions = Collections.Immutable.ImmutableList.CreateRange(rolesForNamedSessions);
            Roles = Collections.Immutable.ImmutableList.CreateRange(roles.AsEnumerable());
        }

        public IReadOnlyCollection<string> RolesForAnonymousSessions { get; }

        public IReadOnlyCollection<string> RolesForNamedSessions { get; }

        public IReadOnlyCollection<IRole> Roles { get; }

        protected bool Equals(SecurityConfiguration other)
        {
            // Order matters: role names [a, b] and [b, a] compare unequal.
            return RolesForAnonymousSessions.SequenceEqual(other.RolesForAnonymousSessions) &&
                   RolesForNamedSessions.SequenceEqual(other.RolesForNamedSessions) &&
                   Roles.SequenceEqual(other.Roles);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Uses an exact type match, so an instance of a subclass never equals a
            // SecurityConfiguration, even with the same lists.
            return obj.GetType() == typeof(SecurityConfiguration) && Equals((SecurityConfiguration) obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(
                HashCode.INITIAL_HASH,
                RolesForAnonymousSessions,
                RolesForNamedSessions,
                Roles
            );
        }

        public override string ToString()
        {
            // Each list is rendered by StringUtils.ToElementString from an array copy.
            return string.Format("Roles for Anonymous Sessions={0}, Roles for Named Sessions={1}, Roles={2}",
                StringUtils.ToElementString(RolesForAnonymousSessions.ToArray()),
                StringUtils.ToElementString(RolesForNamedSessions.ToArray()),
                StringUtils.ToElementString(Roles.ToArray()));
        }
    }
}
