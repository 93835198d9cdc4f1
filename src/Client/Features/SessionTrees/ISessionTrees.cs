using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{
    /// <summary>
    /// The feature that allows a session to manage the branch mapping tables of session trees.
    /// A branch mapping table maps a session tree branch to topic tree branches, chosen by
    /// session filters.
    /// </summary>
    public interface ISessionTrees : IFeature
    {
        /// <summary>
        /// Puts a branch mapping table on the server, replacing the table of the same session
        /// tree branch.
        /// </summary>
        /// <param name="branchMappingTable">The branch mapping table.</param>
        /// <returns>A task that completes when the server has stored the table.</returns>
        /// <exception cref="ArgumentNullException"><c>branchMappingTable</c> is <c>null</c>.</exception>
        Task<object> PutBranchMappingTableAsync(IBranchMappingTable branchMappingTable);

        /// <summary>
        /// Puts a branch mapping table on the server, replacing the table of the same session
        /// tree branch.
        /// </summary>
        /// <param name="branchMappingTable">The branch mapping table.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task that completes when the server has stored the table.</returns>
        /// <exception cref="ArgumentNullException"><c>branchMappingTable</c> is <c>null</c>.</exception>
        Task<object> PutBranchMappingTableAsync(IBranchMappingTable branchMappingTable, CancellationToken cancellationToken);

        /// <summary>
        /// Lists the session tree branches that have a branch mapping table.
        /// </summary>
        /// <returns>A task with the paths of the session tree branches.</returns>
        Task<IReadOnlyCollection<string>> GetSessionTreeBranchesWithMappingsAsync();

        /// <summary>
        /// Lists the session tree branches that have a branch mapping table.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the paths of the session tree branches.</returns>
        Task<IReadOnlyCollection<string>> GetSessionTreeBranchesWithMappingsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the branch mapping table of a session tree branch.
        /// </summary>
        /// <param name="sessionTreeBranch">The path of the session tree branch.</param>
        /// <returns>A task with the branch mapping table.</returns>
        /// <exception cref="ArgumentNullException"><c>sessionTreeBranch</c> is <c>null</c>.</exception>
        Task<IBranchMappingTable> GetBranchMappingTableAsync(string sessionTreeBranch);

        /// <summary>
        /// Gets the branch mapping table of a session tree branch.
        /// </summary>
        /// <param name="sessionTreeBranch">The path of the session tree branch.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the branch mapping table.</returns>
        /// <exception cref="ArgumentNullException"><c>sessionTreeBranch</c> is <c>null</c>.</exception>
        Task<IBranchMappingTable> GetBranchMappingTableAsync(string sessionTreeBranch, CancellationToken cancellationToken);
    }
}
