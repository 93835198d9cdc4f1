/*
 * Holds a principal name and its assigned roles as a value whose equality depends on the name and
 * the ordered role list, and whose text form is just the name.
 */
namespace EvteNex.ClientInterface.Client.Security.AuthenticatedPrincipal
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using EvteNex.ClientInterface.Extensions;

    internal class AuthenticatedPrincipal : IAuthenticatedPrincipal
    {
        public string Principal { get; private set; }
        public ReadOnlyCollection<string> AssignedRoles { get; private set; }

        public AuthenticatedPrincipal(string principal, List<string> roles)
        {
            Principal = principal;
            // ReadOnlyCollection wraps the given list rather than copying it, so later changes to
            // that list show through AssignedRoles.
            AssignedRoles = new ReadOnlyCollection<string>(roles);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            if (obj == null) return false;

            // The runtime types must match exactly, so an instance of a subclass never equals a
            // base instance.
            if (this.GetType() != obj.GetType()) return false;

            AuthenticatedPrincipal other = (AuthenticatedPrincipal) obj;
            // Roles compare in order, so ["a","b"] and ["b","a"] are unequal.
            return Principal.Equals(other.Principal) 
                && AssignedRoles.SequenceEqual(other.AssignedRoles);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(new[] { Principal.GetHashCode(), AssignedRoles.GetValueHashCode() });
        }

        public override string ToString()
        {
            return Principal;
        }
    }
}
