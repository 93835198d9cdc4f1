using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Collections.Immutable;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    /// <summary>
    /// Implementation of a security role.
    /// </summary>
    internal class Role : IRole
    {
        /// <summary>
        /// Helper class to provide equality of key-value pair test.
        /// </summary>
        internal class KeyValuePairSequenceEqual : IEqualityComparer<KeyValuePair<string, List<TopicPermission>>>
        {
            /// <summary>
            /// Compare two elements for equality.
            /// </summary>
            /// <param name="x">The first object to compare.</param>
            /// <param name="y">The second object to compare.</param>
            /// <returns>True if the objects are identical.</returns>
            public bool Equals(KeyValuePair<string, List<TopicPermission>> x, KeyValuePair<string, List<TopicPermission>> y)
            {
                // The count check makes lists of different lengths unequal even when they hold the
                // same distinct permissions. For example, [Read, Read] against [Read] is false.
                return x.Key == y.Key && x.Value.Count == y.Value.Count && x.Value.SetEquals(y.Value);
            }

            /// <summary>
            /// Derive a hash code from an object.
            /// </summary>
            /// <param name="obj">The object to derive the hash code from.</param>
            /// <returns>The hash code.</returns>
            public int GetHashCode(KeyValuePair<string, List<TopicPermission>> obj)
            {
                // The hash folds in the list count, the key and the list itself, in that order.
                return HashCode.Calculate<object>(
                    HashCode.Calculate(
                        HashCode.INITIAL_HASH,
                        obj.Value.Count),
                    obj.Key,
                    obj.Value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Role"/> class.
        /// </summary>
        /// <param name="name">The name of the role.</param>
        /// <param name="globalPermissions">Global permissions bestowed by this role.</param>
        /// <param name="defaultTopicPermissions">Default topic permissions bestowed by this role.</param>
        /// <param name="topicPermissions">Topic permissions to roles.</param>
        /// <param name="includedRoles">Included roles.</param>
        /// <exception cref="ArgumentNullException">Name is <c>null</c>.</exception>
        public Role(
            string name,
            IEnumerable<GlobalPermission> globalPermissions,
            IEnumerable<TopicPermission> defaultTopicPermissions,
            Dictionary<string, List<TopicPermission>> topicPermissions,
            IEnumerable<string> includedRoles)
        {
            // Only the name is checked. The other arguments are passed straight to the collection
            // constructors.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
            GlobalPermissions = ImmutableList.CreateRange(globalPermissions);
            DefaultTopicPermissions = ImmutableList.CreateRange(defaultTopicPermissions);
            // ReadOnlyDictionary wraps the given dictionary rather than copying it, so later
            // changes to the caller's dictionary, or to its lists, are visible through
            // TopicPermissions.
            TopicPermissions = new ReadOnlyDictionary<string, List<TopicPermission>>(topicPermissions);
            IncludedRoles = ImmutableList.CreateRange(includedRoles);
        }

        #region IRole

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public IReadOnlyCollection<GlobalPermission> GlobalPermissions { get; private set; }

        /// <inheritdoc/>
        public IReadOnlyCollection<TopicPermission> DefaultTopicPermissions { get; private set; }

        /// <inheritdoc/>
        public IReadOnlyDictionary<string, List<TopicPermission>> TopicPermissions { get; private set; }

        /// <inheritdoc/>
        public IReadOnlyCollection<string> IncludedRoles { get; private set; }
        #endregion

        #region Object implementation

        /// <summary>
        /// The current instance is equal to some object.
        /// </summary>
        /// <param name="other">The other object to compare.</param>
        /// <returns>True if is equal, otherwise false.</returns>
        protected bool Equals(Role other)
        {
            // Global, default and included permissions compare in order. Topic permissions are
            // sorted by key first, so dictionary enumeration order does not matter, and each key's
            // list compares without regard to order.
            return string.Equals(Name, other.Name) &&
                GlobalPermissions.SequenceEqual(other.GlobalPermissions) &&
                DefaultTopicPermissions.SequenceEqual(other.DefaultTopicPermissions) &&
                TopicPermissions.OrderBy(kvp => kvp.Key).SequenceEqual(other.TopicPermissions.OrderBy(kvp => kvp.Key), new KeyValuePairSequenceEqual()) &&
                IncludedRoles.SequenceEqual(other.IncludedRoles);
        }

        /// <inheritdoc/>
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
            // An exact type match is required, so an instance of a subclass is never equal to a
            // Role, and Role is never equal to one.
            return obj.GetType() == typeof(Role) && Equals((Role)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return HashCode.Calculate<object>(
                HashCode.INITIAL_HASH,
                Name,
                GlobalPermissions.Count,
                DefaultTopicPermissions.Count,
                TopicPermissions.Count,
                IncludedRoles.Count);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return new StringBuilder().AppendFormat(
                "Name={0}, Global Permissions={1}, Default Topic Permissions={2}, Topic Permissions={3}, Included Roles{4}",
                    Name,
                    GlobalPermissions.ToArray().ToElementString(),
                    DefaultTopicPermissions.ToArray().ToElementString(),
                    TopicPermissions.ToFormattedStringReadOnly("{{{0}=[{1}]}}", ", ", typeof(TopicPermission)),
                    IncludedRoles.ToArray().ToElementString()).ToString();
        }
        #endregion
    }
}
