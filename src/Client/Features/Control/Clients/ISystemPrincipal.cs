namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// A principal of the system authentication store.
    /// </summary>
    public interface ISystemPrincipal
    {
        /// <summary>
        /// Gets the name of the principal.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the roles assigned to the principal.
        /// </summary>
        ReadOnlyCollection<string> AssignedRoles { get; }
    }
}
