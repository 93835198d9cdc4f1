namespace EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl
{
    using System.Collections.Generic;

    using EvteNex.ClientInterface.Client.Types;

    /// <summary>
    /// A role of the security store, with the permissions it grants.
    /// </summary>
    public interface IRole
    {
        /// <summary>
        /// Gets the name of the role.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the global permissions granted to the role.
        /// </summary>
        IReadOnlyCollection<GlobalPermission> GlobalPermissions { get; }

        /// <summary>
        /// Gets the default path permissions granted to the role, for the paths that have no
        /// permissions of their own.
        /// </summary>
        IReadOnlyCollection<PathPermission> DefaultPathPermissions { get; }

        /// <summary>
        /// Gets the path permissions granted to the role, by path.
        /// </summary>
        IReadOnlyDictionary<string, IReadOnlyCollection<PathPermission>> PathPermissions { get; }

        /// <summary>
        /// Gets the names of the roles that the role includes.
        /// </summary>
        IReadOnlyCollection<string> IncludedRoles { get; }

        /// <summary>
        /// Gets the principal that locks the role, or <c>null</c> if the role is not locked.
        /// </summary>
        string LockingPrincipal { get; }
    }
}
