using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Security.Common
{
	/// <summary>
	/// Implementation of <see cref="ISystemAuthenticationConfiguration"/>
	/// </summary>
	internal class SystemAuthenticationConfiguration : ISystemAuthenticationConfiguration
	{
		/// <summary>
		/// Gets the principals.
		/// </summary>
		public IReadOnlyCollection<ISystemPrincipal> Principals { get; private set; }

		/// <summary>
		/// Gets the action to take on anonymous connections.
		/// </summary>
		public AnonymousConnectionAction AnonymousAction { get; private set; }

		/// <summary>
		/// Gets the set of required security role names that anonymous sessions must occupy.
		/// </summary>
		/// <remarks>This set is empty if not configured.</remarks>
		public IReadOnlyCollection<string> RolesForAnonymousSessions { get; private set; }

		/// <summary>
		/// Gets the client-proposed session properties that are trusted, each with its validation.
		/// </summary>
		public IReadOnlyDictionary<string, ISessionPropertyValidation> TrustedClientProposedProperties { get; private set; }

		/// <summary>
		/// The collections are stored as given, not copied, so later changes made by the caller
		/// show through.
		/// </summary>
		public SystemAuthenticationConfiguration(IReadOnlyCollection<ISystemPrincipal> principals, AnonymousConnectionAction anonymousAction, HashSet<string> rolesForAnonymousSessions,
			IReadOnlyDictionary<string, ISessionPropertyValidation> trustedClientProposedProperties)
		{
			Principals = principals;
			AnonymousAction = anonymousAction;
			RolesForAnonymousSessions = rolesForAnonymousSessions;
			TrustedClientProposedProperties = trustedClientProposedProperties;
		}

		protected bool Equals(SystemAuthenticationConfiguration other)
		{
			// Principals and roles compare in order; two sets holding the same roles in a
			// different iteration order can compare unequal.
			return this.Principals.SequenceEqual(other.Principals) && Equals(this.AnonymousAction, other.AnonymousAction) && RolesForAnonymousSessions.SequenceEqual(other.RolesForAnonymousSessions);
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
			// Requires the exact type, so a subclass never equals this class.
			return obj.GetType() == typeof(SystemAuthenticationConfiguration) && Equals((SystemAuthenticationConfiguration)obj);
		}

		public override int GetHashCode()
		{
			// Hashes the collection references themselves, so equal configurations built from
			// different collections may hash differently.
			return HashCode.Calculate<object>(HashCode.INITIAL_HASH, Principals, AnonymousAction, RolesForAnonymousSessions);
		}

		[Localizable(false)]
		public override string ToString()
		{
			return string.Format("{0}[{1}, anonymous connection action={2}, {3}]",
				GetType().Name, Principals.ToArray().ToElementString(), AnonymousAction, RolesForAnonymousSessions.ToArray().ToElementString());
		}
	}
}
