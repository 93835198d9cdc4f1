/*
 * Holds a principal's name and its ordered role list as a value object, with equality, hashing and
 * the text form all built from those two members.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Security.Common
{
	/// <summary>
	/// Implementation of <see cref="ISystemPrincipal"/>
	/// </summary>
	internal class SystemPrincipal : ISystemPrincipal
	{
		/// <summary>
		/// Gets the principal name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the roles assigned to this principal.
		/// </summary>
		public ReadOnlyCollection<string> AssignedRoles { get; private set; }

		public SystemPrincipal(string name, IList<string> roles)
		{
			Name = name;
			// The list is wrapped rather than copied, so later changes to the caller's list show
			// through AssignedRoles; a null list throws.
			AssignedRoles = new ReadOnlyCollection<string>(roles);
		}

		protected bool Equals(SystemPrincipal other)
		{
			// SequenceEqual is order-sensitive, so roles ["a","b"] and ["b","a"] make two unequal
			// principals.
			return string.Equals(Name, other.Name) && AssignedRoles.SequenceEqual(other.AssignedRoles);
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
			// Comparing exact runtime types means an instance of a subclass never equals a plain
			// SystemPrincipal.
			return obj.GetType() == GetType() && Equals((SystemPrincipal)obj);
		}

		public override int GetHashCode()
		{
			return HashCode.Calculate<object>(HashCode.INITIAL_HASH, Name, AssignedRoles);
		}

		[Localizable(false)]
		public override string ToString()
		{
			return string.Format("{0}[{1}, {2}]", GetType().Name, Name, AssignedRoles.ToArray().ToElementString());
		}
	}
}
