/*
 * Sends session tree branch mapping requests to the server through three service references
 * obtained once, when the feature is constructed. Each operation has an overload without a token
 * that passes CancellationToken.None to the full overload. The full overload checks its argument,
 * then awaits the service's reply.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;


namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{
    internal sealed class SessionTrees : Feature, ISessionTrees
    {
        private readonly IServiceReference putBranchMappingTableService;
        private readonly IServiceReference getSessionTreeBranchesService;
        private readonly IServiceReference getBranchMappingTableService;

        public SessionTrees(ISession session, IInternalSession internalSession) : base(session, internalSession)
        {
            IServiceLocator services = internalSession.ServiceLocator;
            putBranchMappingTableService = services.ObtainService(StandardServices.PUT_BRANCH_MAPPING_TABLE);
            getSessionTreeBranchesService = services.ObtainService(StandardServices.GET_SESSION_TREE_BRANCHES_WITH_MAPPINGS);
            getBranchMappingTableService = services.ObtainService(StandardServices.GET_BRANCH_MAPPING_TABLE);
        }

        public Task<object> PutBranchMappingTableAsync(IBranchMappingTable branchMappingTable)
        {
            return PutBranchMappingTableAsync(branchMappingTable, CancellationToken.None);
        }

        public async Task<object> PutBranchMappingTableAsync(IBranchMappingTable branchMappingTable,
            CancellationToken cancellationToken)
        {
            if (branchMappingTable == null)
            {
                // Because the method is async, this exception is stored on the returned task and
                // surfaces when the caller awaits it, not at the call itself.
                throw new ArgumentNullException("branchMappingTable", "branchMappingTable is null");
            }
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context; the server's reply is passed back as a plain object.
            return await putBranchMappingTableService.SendRequestAsync<object>(
                branchMappingTable, cancellationToken).ConfigureAwait(false);
        }

        public Task<IReadOnlyCollection<string>> GetSessionTreeBranchesWithMappingsAsync()
        {
            return GetSessionTreeBranchesWithMappingsAsync(CancellationToken.None);
        }

        public async Task<IReadOnlyCollection<string>> GetSessionTreeBranchesWithMappingsAsync(
            CancellationToken cancellationToken)
        {
            // The request carries no value; the reply is deserialized as a SessionTreeBranchList
            // and only its Paths list is returned.
            return (await getSessionTreeBranchesService
                .SendRequestAsync<SessionTreeBranchList>(null, cancellationToken)
                .ConfigureAwait(false)).Paths;
        }

        public Task<IBranchMappingTable> GetBranchMappingTableAsync(string sessionTreeBranch)
        {
            return GetBranchMappingTableAsync(sessionTreeBranch, CancellationToken.None);
        }

        public async Task<IBranchMappingTable> GetBranchMappingTableAsync(string sessionTreeBranch,
            CancellationToken cancellationToken)
        {
            if (sessionTreeBranch == null)
            {
                throw new ArgumentNullException("sessionTreeBranch", "sessionTreeBranch is null");
            }
            // The branch string is the whole request body, and the reply is deserialized as the
            // concrete BranchMappingTable, which is returned through its interface.
            return await getBranchMappingTableService.SendRequestAsync<BranchMappingTable>(
                sessionTreeBranch, cancellationToken).ConfigureAwait(false);
        }
    }
}
