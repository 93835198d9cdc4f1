/*
 * Manages remote server definitions for a session by sending requests through four service
 * references obtained once from the session's service locator. Every public operation has an
 * overload without a token that forwards CancellationToken.None. Each call sends one request and
 * awaits its typed result with ConfigureAwait(false), so continuations do not resume on the
 * caller's synchronization context. Creation only accepts definitions built by the remote server
 * builder and turns a failed result into an exception. The check and state calls share one helper.
 */
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    internal class RemoteServers : Feature, IRemoteServers
    {
        private readonly IServiceReference createRemoteServerService;
        private readonly IServiceReference removeRemoteServerService;
        private readonly IServiceReference listRemoteServersService;
        private readonly IServiceReference checkRemoteServerService;


        /// <summary>
        /// The service references are resolved here and held for the feature's lifetime, so each
        /// call reuses them.
        /// </summary>
        public RemoteServers(ISession session, IInternalSession internalSession) : base(session, internalSession)
        {
            var serviceLocator = internalSession.ServiceLocator;
            createRemoteServerService = serviceLocator.ObtainService(StandardServices.CREATE_REMOTE_SERVER);
            removeRemoteServerService = serviceLocator.ObtainService(StandardServices.REMOVE_REMOTE_SERVER);
            listRemoteServersService = serviceLocator.ObtainService(StandardServices.LIST_REMOTE_SERVERS);
            checkRemoteServerService = serviceLocator.ObtainService(StandardServices.CHECK_REMOTE_SERVER);
        }

        public Task<IRemoteServer> CreateRemoteServerAsync(IRemoteServer remoteServer)
        {
            return CreateRemoteServerAsync(remoteServer, CancellationToken.None);
        }

        /// <summary>
        /// This method is not async, so the null and type checks throw directly to the caller
        /// before any Task is returned, rather than being stored in the Task.
        /// </summary>
        public Task<IRemoteServer> CreateRemoteServerAsync(IRemoteServer remoteServer, CancellationToken cancellationToken)
        {
            if (remoteServer == null)
            {
                throw new ArgumentNullException(nameof(remoteServer), "remoteServer is null");
            }
            // Any other IRemoteServer implementation is refused, because the request is sent as an
            // IRemoteServerDefinition.
            if (!(remoteServer is RemoteServerDefinition))
            {
                throw new ArgumentException("remoteServer instance was not created using remote server builder");
            }
            return CreateRemoteServerFromDefinition((IRemoteServerDefinition)remoteServer, cancellationToken);
        }

        private async Task<IRemoteServer> CreateRemoteServerFromDefinition(IRemoteServerDefinition remoteServer,
            CancellationToken cancellationToken)
        {
            var result = await createRemoteServerService
                .SendRequestAsync<CreateRemoteServerResult>(remoteServer, cancellationToken).ConfigureAwait(false);

            // A failed result is not returned to the caller; its errors are carried by the thrown
            // RemoteServerOptionsException.
            if (result.IsSuccess())
            {
                return result.GetRemoteServer();
            }
            else
            {
                throw new RemoteServerOptionsException("Failed to create remote server'" + remoteServer.Name + "'",
                    result.GetErrors());
            }
        }

        public Task<List<IRemoteServer>> ListRemoteServersAsync()
        {
            return ListRemoteServersAsync(CancellationToken.None);
        }

        public async Task<List<IRemoteServer>> ListRemoteServersAsync(CancellationToken cancellationToken)
        {
            // Listing needs no arguments, so the request payload is null.
            var result = await listRemoteServersService
                .SendRequestAsync<ListRemoteServersResult>(null, cancellationToken)
                .ConfigureAwait(false);

            return result.GetServers();
        }

        public Task<object> RemoveRemoteServerAsync(string name)
        {
            return RemoveRemoteServerAsync(name, CancellationToken.None);
        }

        /// <summary>
        /// Because this method is async, a null name surfaces as a faulted Task rather than as a
        /// synchronous throw.
        /// </summary>
        public async Task<object> RemoveRemoteServerAsync(string name, CancellationToken cancellationToken)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), "name is null");
            }
            // The result is passed back as an untyped object, exactly as the service returns it.
            return await removeRemoteServerService.SendRequestAsync<object>(name, cancellationToken).ConfigureAwait(false);
        }

        public Task<ICheckRemoteServerResult> CheckRemoteServerAsync(string name)
        {
            return CheckRemoteServerAsync(name, CancellationToken.None);
        }

        /// <summary>
        /// Check and state requests differ only in the retry flag handed to the shared helper: true
        /// here, false in GetRemoteServerStateAsync.
        /// </summary>
        public Task<ICheckRemoteServerResult> CheckRemoteServerAsync(string name, CancellationToken cancellationToken)
        {
            return CheckRemoteServerState(name, true, cancellationToken);
        }

        public Task<ICheckRemoteServerResult> GetRemoteServerStateAsync(string name)
        {
            return GetRemoteServerStateAsync(name, CancellationToken.None);
        }

        public Task<ICheckRemoteServerResult> GetRemoteServerStateAsync(string name, CancellationToken cancellationToken)
        {
            return CheckRemoteServerState(name, false, cancellationToken);
        }
        private async Task<ICheckRemoteServerResult> CheckRemoteServerState(string name, bool retry, CancellationToken cancellationToken)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), "name is null");
            }

            // The CheckRemoteServerResult from the service is returned as its
            // ICheckRemoteServerResult interface, with no success test, unlike creation.
            var result = await checkRemoteServerService
                .SendRequestAsync<CheckRemoteServerResult>(name, cancellationToken)
                .ConfigureAwait(false);
            
            return result;
        }
    }
}
