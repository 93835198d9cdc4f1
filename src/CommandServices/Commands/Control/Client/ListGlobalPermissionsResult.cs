using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Utilities;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Holds the global permissions reported for a session. Equality and hashing are computed from
    /// the collection's elements, so two results with the same permissions in the same order
    /// compare equal.
    /// </summary>
    internal sealed class ListGlobalPermissionsResult
    {
        /// <summary>
        /// The global permissions of the session
        /// </summary>
        public IReadOnlyCollection<GlobalPermission> Permissions { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListGlobalPermissionsResult"/> class.
        /// </summary>
        /// <param name="permissions">List of global permissions of the session</param>
        public ListGlobalPermissionsResult(IReadOnlyCollection<GlobalPermission> permissions)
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
            return obj is ListGlobalPermissionsResult other && EnumerableHelpers.SequenceEquals(Permissions, other.Permissions);
        }

        public override string ToString()
        {
            return "ListGlobalPermissionsResult: [" + string.Join(", ", Permissions) + "]";
        }
    }
}
