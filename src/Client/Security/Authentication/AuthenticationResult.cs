/*
 * Holds the extra roles and properties that an authentication handler may grant, and compares them
 * by value. AuthenticationResultSource extends it as a builder. Each of its With methods returns a
 * new instance built from the current collections plus the additions, and leaves the instance it
 * is called on unchanged.
 */
namespace EvteNex.ClientInterface.Client.Security.Authentication {

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Utils;

	class AuthenticationResult : IAuthenticationResult
	{

		/// <summary>
		/// A shared instance with no roles and no properties.
		/// </summary>
		public static IAuthenticationResult EMPTY = new AuthenticationResult(new HashSet<string>());

		public HashSet<string> AdditionalRoles { get; private set; }

		public Dictionary<string, string> AdditionalProperties { get; private set;}

		public AuthenticationResult(HashSet<string> roles) : this(roles, new Dictionary<string, string>()) 
		{
		}

		public AuthenticationResult(HashSet<string> roles, Dictionary<string, string> properties) 
		{
			AdditionalRoles = roles;
			AdditionalProperties = properties;
		}
	
		protected bool Equals(AuthenticationResult other) {
			if (!AdditionalRoles.SetEquals(other.AdditionalRoles)) {
				return false;
			}
			// Ordering both sides by key makes insertion order irrelevant: {b:2, a:1} equals {a:1,
			// b:2}, while a matching key with a different value makes them unequal.
			return AdditionalProperties.OrderBy(kvp => kvp.Key)
						.SequenceEqual(other.AdditionalProperties.OrderBy(kvp => kvp.Key));
		}

		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}
			if (this == obj) {
				return true;
			}
			// The runtime types must match exactly, so a source never equals a plain result that
			// has the same roles and properties.
			return obj.GetType() == GetType() && Equals((AuthenticationResult) obj);
		}
	
		public override int GetHashCode() {
			return HashCode.Calculate(HashCode.INITIAL_HASH, AdditionalRoles, AdditionalProperties);
		}
	
		public override string ToString() {
			return GetType().Name + AdditionalRoles.ToArray().ToElementString() + " " + AdditionalProperties.ToArray().ToElementString();
		}
	
	}

	class AuthenticationResultSource : AuthenticationResult, IAuthenticationResultSource 
	{
	
		public AuthenticationResultSource() : this(new HashSet<string>(), new Dictionary<string, string>()) {
		}

		private AuthenticationResultSource(HashSet<string> roles, Dictionary<string, string> properties) : base(roles, properties) 
		{	
		}

		public IAuthenticationResultSource WithRoles(params string[] roles) {
			var moreRoles = new HashSet<string>();
			foreach (string current in AdditionalRoles) {
				moreRoles.Add(current);
			}
			foreach (string toAdd in roles) {
				moreRoles.Add(toAdd);
			}
			// The new role set merges the existing and added roles, with duplicates collapsing,
			// and the properties dictionary is handed on as is.
			return new AuthenticationResultSource(moreRoles, this.AdditionalProperties);
		}
		
		public IAuthenticationResultSource WithProperty(string key, string value) {
			if (key == null) {
				throw new ArgumentNullException(nameof(key));
			}
			if (value == null) {
				throw new ArgumentNullException(nameof(value));
			}
			// The initializer calls Add, so a key that is already present makes this throw
			// ArgumentException instead of replacing the value.
			var moreProperties = new Dictionary<string, string>(AdditionalProperties)
			{
				{ key, value }
			};
			return new AuthenticationResultSource(AdditionalRoles, moreProperties);
		}
		
		public IAuthenticationResultSource WithProperties(Dictionary<string, string> properties) {
			if (properties == null) {
				throw new ArgumentNullException(nameof(properties));
			}
			var moreProperties = new Dictionary<string, string>(AdditionalProperties);
			foreach (KeyValuePair<string, string> current in properties) {
				// Unlike WithProperty, the indexer lets incoming entries overwrite existing keys.
				moreProperties[current.Key] = current.Value;
			}
			return new AuthenticationResultSource(AdditionalRoles, moreProperties);
		}
	
	}

}
