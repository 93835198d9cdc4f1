/*
 * Declares the security feature: switching the session to another principal with credentials, and
 * reading global permissions and the permissions on a topic path. Every operation returns a Task
 * and has a twin overload taking a CancellationToken. ChangePrincipalAsync is the obsolete form of
 * ReauthenticateAsync that lacks the proposed properties dictionary.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Features
{
    public interface ISecurity : IFeature
    {
        /// <summary>
        /// The properties are passed as a read-only string-to-string map, the same shape as the
        /// session properties in IClientControl.
        /// </summary>
        Task<bool> ReauthenticateAsync(string principal, ICredentials credentials, IReadOnlyDictionary<string, string> properties);

        Task<bool> ReauthenticateAsync(string principal, ICredentials credentials, IReadOnlyDictionary<string, string> properties, CancellationToken cancellationToken);

        [System.Obsolete("Use the new ReauthenticateAsync in preference, whichallows user proposed session properties to be supplied.This method will be removed in a future release.")]
        Task<bool> ChangePrincipalAsync(string principal, ICredentials credentials);

        [System.Obsolete("Use the new ReauthenticateAsync in preference, whichallows user proposed session properties to be supplied.This method will be removed in a future release.")]
        Task<bool> ChangePrincipalAsync(string principal, ICredentials credentials,
            CancellationToken cancellationToken);

        /// <summary>
        /// Results come back as read-only collections, so callers can test membership but not
        /// modify them.
        /// </summary>
        Task<IReadOnlyCollection<GlobalPermission>> GetGlobalPermissionsAsync();

        Task<IReadOnlyCollection<GlobalPermission>> GetGlobalPermissionsAsync(CancellationToken cancellationToken);

        Task<IReadOnlyCollection<PathPermission>> GetPermissionsForPathAsync(string path);

        Task<IReadOnlyCollection<PathPermission>> GetPermissionsForPathAsync(string path,
            CancellationToken cancellationToken);
    }
}
