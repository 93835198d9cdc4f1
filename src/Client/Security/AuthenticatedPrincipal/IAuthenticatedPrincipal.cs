using System.Collections.ObjectModel;

namespace EvteNex.ClientInterface.Client.Security.AuthenticatedPrincipal
{
    /// <summary>
    ///     Provides access to the principal in client code.
    /// </summary>
    internal interface IAuthenticatedPrincipal
    {
        /// <summary>
        ///     The principal is the name given to log the the server.
        /// </summary>
        string Principal { get; }

        /// <summary>
        ///     Gets the collection of roles that have been successfully assigned to the session on
        ///     the local node
        /// </summary>
        ReadOnlyCollection<string> AssignedRoles { get; }
    }
}
