using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Utilities;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Holds the path permissions reported for a session. Equality and hashing are computed from
    /// the collection's elements, so two results with the same permissions in the same order
    /// compare equal.
    /// </summary>
    internal sealed class ListPathPermissionsResult
    {
        /// <summary>
        /// The path permissions of the session
        /// </summary>
        public IReadOnlyCollection<PathPermission> Permissions { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListPathPermissionsResult"/> class.
        /// </summary>
        /// <param name="permissions">List of path permissions of the session</param>
        public ListPathPermissionsResult(IReadOnlyCollection<PathPermission> permissions)
        {
            Permissions = permissions;
        }

        public override int GetHashCode()
        {
            return HashCode.GetValueHashCode(Permissions);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // The comparison is order-sensitive, so the same permissions in a different order are
            // not equal.
            return obj is ListPathPermissionsResult other && EnumerableHelpers.SequenceEquals(Permissions, other.Permissions);
        }

        public override string ToString()
        {
            return "ListPathPermissionsResult: [" + string.Join(", ", Permissions) + "]";
        }
    }
}
