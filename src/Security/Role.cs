/*
 * Holds one security role as an immutable value: a name, global permissions, default path
 * permissions, per-selector path permissions, included role names and an optional locking
 * principal. The constructor rejects null for the name and every collection, but accepts a null
 * locking principal. Equality and hashing treat every collection as ordered except the selector
 * map, whose entries may come in any order. The nested comparer supplies the per-entry rule that
 * both Equals and GetHashCode use, which keeps the two consistent. ToString renders all fields on
 * one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// Implementation of <see cref="IRole"/>
    /// </summary>
    internal sealed class Role : IRole
    {
        /// <summary>
        /// Name of the role.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Collection of global <see cref="EvteNex.ClientInterface.Client.Types.GlobalPermission"/> granted to the
        /// role.
        /// </summary>
        public IReadOnlyCollection<GlobalPermission> GlobalPermissions { get; }

        /// <summary>
        /// Collection of default <see cref="EvteNex.ClientInterface.Client.Types.PathPermission"/> granted to the
        /// role.
        /// </summary>
        public IReadOnlyCollection<PathPermission> DefaultPathPermissions { get; }

        /// <summary>
        /// Map of topic selector to collection of <see cref="EvteNex.ClientInterface.Client.Types.PathPermission"/> 
        /// granted to the role for matching topics.
        /// </summary>
        public IReadOnlyDictionary<string, IReadOnlyCollection<PathPermission>> PathPermissions { get; }

        /// <summary>
        /// Collection of included Roles.
        /// </summary>
        public IReadOnlyCollection<string> IncludedRoles { get; }

        /// <summary>
        /// Principal to use for locking if roles are locked.
        /// </summary>
        public string LockingPrincipal { get; }

        public Role(
            string name,
            IReadOnlyCollection<GlobalPermission> globalPermissions,
            IReadOnlyCollection<PathPermission> defaultPathPermissions,
            IReadOnlyDictionary<string, IReadOnlyCollection<PathPermission>> pathPermissions,
            IReadOnlyCollection<string> includedRoles,
            string lockingPrincipal)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            GlobalPermissions = globalPermissions ?? throw new ArgumentNullException(nameof(globalPermissions));
            DefaultPathPermissions = defaultPathPermissions ?? throw new ArgumentNullException(nameof(defaultPathPermissions));
            PathPermissions = pathPermissions ?? throw new ArgumentNullException(nameof(pathPermissions));
            IncludedRoles = includedRoles ?? throw new ArgumentNullException(nameof(includedRoles));
            // A null principal is kept as is; Equals treats two nulls as equal and GetHashCode
            // hashes null as 0.
            LockingPrincipal = lockingPrincipal;
        }

        /// <summary>
        /// The permissions are ordered within the set, but the topic selectors are not.
        /// We are using a comparer for the selectors to ensure that test for roles
        /// with selectors in different order will still pass.
        /// </summary>
        private sealed class PathPermissionsComparer : EqualityComparer<KeyValuePair<string, IReadOnlyCollection<PathPermission>>>
        {
            /// <summary>
            /// Created once on first use and shared by Equals and GetHashCode; Lazy&lt;T&gt; makes
            /// that creation thread-safe by default.
            /// </summary>
            public static readonly Lazy<PathPermissionsComparer> INSTANCE = new Lazy<PathPermissionsComparer>(
                () => new PathPermissionsComparer());

            public override bool Equals(
                KeyValuePair<string, IReadOnlyCollection<PathPermission>> x,
                KeyValuePair<string, IReadOnlyCollection<PathPermission>> y)
            {
                // Selectors must match exactly, while the permissions under one selector are
                // compared in order, so [p1, p2] and [p2, p1] under the same key are not equal.
                return x.Key == y.Key && x.Value.SequenceEqual(y.Value);
            }

            public override int GetHashCode(
                KeyValuePair<string, IReadOnlyCollection<PathPermission>> obj)
            {
                // Except hashes entries with this method as well as comparing them with Equals, so
                // any two entries that Equals accepts must hash the same; both the key and the
                // permission sequence feed in.
                return HashCode.Combine(
                    obj.Key.GetHashCode(),
                    HashCode.GetValueHashCode(obj.Value));
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Example: {a:[p1], b:[p2]} and {b:[p2], a:[p1]} have equal counts (2), and Except
            // finds no entry of this map missing from the other, so the roles are equal. The count
            // check is needed because Except only shows that this map is contained in the other;
            // keys are unique in a dictionary, so equal counts plus containment mean the same
            // entries.
            return obj is Role role
                   && Name == role.Name
                   && LockingPrincipal == role.LockingPrincipal
                   && GlobalPermissions.SequenceEqual(role.GlobalPermissions)
                   && DefaultPathPermissions.SequenceEqual(role.DefaultPathPermissions)
                   && IncludedRoles.SequenceEqual(role.IncludedRoles)
                   && PathPermissions.Count == role.PathPermissions.Count
                   && !PathPermissions.Except(role.PathPermissions, PathPermissionsComparer.INSTANCE.Value).Any();
        }

        public override int GetHashCode()
        {
           return HashCode.Combine(
                Name.GetHashCode(),
                LockingPrincipal?.GetHashCode() ?? 0,
                HashCode.GetValueHashCode(GlobalPermissions),
                HashCode.GetValueHashCode(DefaultPathPermissions),
                HashCode.GetValueHashCode(PathPermissions.OrderBy(x => x.Key, StringComparer.Ordinal), PathPermissionsComparer.INSTANCE.Value),
                HashCode.GetValueHashCode(IncludedRoles));
        }

        public override string ToString()
        {
            // Selector entries appear in dictionary enumeration order, each as key[permissions]; a
            // null locking principal appends nothing after its label.
            return new StringBuilder("Name=")
                .Append(Name).Append(", Global Permissions=")
                .Append(string.Join(" ", GlobalPermissions.Select(x => x.ToString()))).Append(", Default Topic Permissions=")
                .Append(string.Join(" ", DefaultPathPermissions.Select(x => x.ToString()))).Append(", Topic Permissions=")
                .Append(string.Join(
                    " ",
                    PathPermissions.Select(x => x.Key + "[" + string.Join(" ", x.Value.Select(y => y.ToString())) + "]")))
                .Append(", Included Roles=")
                .Append(string.Join(" ", IncludedRoles))
                .Append(", Locking Principal=")
                .Append(LockingPrincipal)
                .ToString();
        }
    }
}
