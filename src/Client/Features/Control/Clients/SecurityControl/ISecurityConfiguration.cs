namespace EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl
{
    using System.Collections.Generic;

    /// <summary>
    /// The contents of the security store.
    /// </summary>
    public interface ISecurityConfiguration
    {
        /// <summary>
        /// Gets the roles assigned to anonymous sessions.
        /// </summary>
        IReadOnlyCollection<string> RolesForAnonymousSessions { get; }

        /// <summary>
        /// Gets the roles assigned to named sessions.
        /// </summary>
        IReadOnlyCollection<string> RolesForNamedSessions { get; }

        /// <summary>
        /// Gets the roles defined in the store.
        /// </summary>
        IReadOnlyCollection<IRole> Roles { get; }

        /// <summary>
        /// Gets the isolated paths.
        /// </summary>
        IReadOnlyCollection<string> IsolatedPaths { get; }
    }
}
