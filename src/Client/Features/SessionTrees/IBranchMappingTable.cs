using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{
    /// <summary>
    /// The branch mappings of one session tree branch. Build one with an
    /// <see cref="IBranchMappingTableBuilder"/>.
    /// </summary>
    public interface IBranchMappingTable
    {
        /// <summary>
        /// Gets the session tree branch these mappings apply to.
        /// </summary>
        string SessionTreeBranch { get; }

        /// <summary>
        /// Gets the mappings, in order.
        /// </summary>
        IReadOnlyCollection<IBranchMapping> BranchMappings { get; }
    }
}
