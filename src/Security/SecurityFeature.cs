using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// The security feature of the session itself: it re-authenticates the session and lists the
    /// permissions the session holds. Each operation sends its request through a service obtained
    /// once, when the feature is constructed.
    /// </summary>
    internal sealed class SecurityFeature : Feature, ISecurity
    {
        private readonly IServiceReference reauthenticateService;
        private readonly IServiceReference changePrincipalService;
        private readonly IServiceReference listGlobalPermissionsService;
        private readonly IServiceReference listPathPermissionsService;

        /// <summary>
        /// Construct a security feature.
        /// </summary>
        /// <param name="session">the session</param>
        /// <param name="internalSession">the internal session</param>
        public SecurityFeature(ISession session, IInternalSession internalSession) : base(session, internalSession)
        {
            var serviceLocator = internalSession.ServiceLocator;
            reauthenticateService = serviceLocator.ObtainService(StandardServices.RE_AUTHENTICATE);
            changePrincipalService = serviceLocator.ObtainService(StandardServices.CHANGE_PRINCIPAL);
            listGlobalPermissionsService = serviceLocator.ObtainService(StandardServices.LIST_GLOBAL_PERMISSIONS);
            listPathPermissionsService = serviceLocator.ObtainService(StandardServices.LIST_PATH_PERMISSIONS);
        }

        /// <inheritdoc />
        public Task<bool> ReauthenticateAsync(string principal, ICredentials credentials,
            IReadOnlyDictionary<string, string> properties)
        {
            return ReauthenticateAsync(principal, credentials, properties, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<bool> ReauthenticateAsync(string principal, ICredentials credentials,
            IReadOnlyDictionary<string, string> properties, CancellationToken cancellationToken)
        {
            // The request rejects a null principal, credentials or properties before anything is
            // sent.
            return SendPrincipalRequestAsync(
                reauthenticateService,
                new ReauthenticateRequest(principal, credentials, properties),
                principal,
                cancellationToken);
        }

        /// <inheritdoc />
        [Obsolete("Use the new ReauthenticateAsync in preference, whichallows user proposed session properties to be supplied.This method will be removed in a future release.")]
        public Task<bool> ChangePrincipalAsync(string principal, ICredentials credentials)
        {
            return ChangePrincipalAsync(principal, credentials, CancellationToken.None);
        }

        /// <inheritdoc />
        [Obsolete("Use the new ReauthenticateAsync in preference, whichallows user proposed session properties to be supplied.This method will be removed in a future release.")]
        public Task<bool> ChangePrincipalAsync(string principal, ICredentials credentials,
            CancellationToken cancellationToken)
        {
            return SendPrincipalRequestAsync(
                changePrincipalService,
                new ChangePrincipalRequest(principal, credentials),
                principal,
                cancellationToken);
        }

        /// <inheritdoc />
        public Task<IReadOnlyCollection<GlobalPermission>> GetGlobalPermissionsAsync()
        {
            return GetGlobalPermissionsAsync(CancellationToken.None);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyCollection<GlobalPermission>> GetGlobalPermissionsAsync(
            CancellationToken cancellationToken)
        {
            // The request has no payload; the permissions of this session come back.
            return (await listGlobalPermissionsService
                .SendRequestAsync<ListGlobalPermissionsResult>(null, cancellationToken)
                .ConfigureAwait(false)).Permissions;
        }

        /// <inheritdoc />
        public Task<IReadOnlyCollection<PathPermission>> GetPermissionsForPathAsync(string path)
        {
            return GetPermissionsForPathAsync(path, CancellationToken.None);
        }

        /// <inheritdoc />
        public Task<IReadOnlyCollection<PathPermission>> GetPermissionsForPathAsync(string path,
            CancellationToken cancellationToken)
        {
            // Null is thrown to the caller at once; the path itself is the request.
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path), "path is null");
            }
            return ListPathPermissionsAsync(path, cancellationToken);
        }

        private async Task<IReadOnlyCollection<PathPermission>> ListPathPermissionsAsync(string path,
            CancellationToken cancellationToken)
        {
            return (await listPathPermissionsService
                .SendRequestAsync<ListPathPermissionsResult>(path, cancellationToken)
                .ConfigureAwait(false)).Permissions;
        }

        /// <summary>
        /// Sends a request that asks the server to authenticate the session as another principal.
        /// The local principal changes only after the server accepts; a refusal leaves it as it
        /// was and gives <c>false</c>.
        /// </summary>
        private async Task<bool> SendPrincipalRequestAsync(IServiceReference service, object request,
            string principal, CancellationToken cancellationToken)
        {
            var accepted = await service.SendRequestAsync<bool>(request, cancellationToken).ConfigureAwait(false);
            if (accepted)
            {
                InternalSession.Principal = principal;
            }
            return accepted;
        }
    }
}
