namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{
    /// <summary>
    /// Builds <see cref="IBranchMappingTable"/> instances.
    /// </summary>
    public interface IBranchMappingTableBuilder
    {
        /// <summary>
        /// Adds a branch mapping after the ones already added.
        /// </summary>
        /// <param name="sessionFilter">the session filter.</param>
        /// <param name="topicTreeBranch">the topic tree branch that matching sessions are mapped
        /// to.</param>
        /// <returns>this builder.</returns>
        IBranchMappingTableBuilder AddBranchMapping(string sessionFilter, string topicTreeBranch);

        /// <summary>
        /// Creates a table of the mappings added so far.
        /// </summary>
        /// <param name="sessionTreeBranch">the session tree branch the mappings apply to.</param>
        /// <returns>the new table.</returns>
        IBranchMappingTable Create(string sessionTreeBranch);

        /// <summary>
        /// Removes every mapping added so far.
        /// </summary>
        /// <returns>this builder.</returns>
        IBranchMappingTableBuilder Reset();
    }
}
