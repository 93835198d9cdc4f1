namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{
    /// <summary>
    /// A session tree branch mapping: sessions that match the session filter see the topics of
    /// the topic tree branch in place of the session tree branch of their table.
    /// </summary>
    /// <seealso cref="IBranchMappingTable"/>
    public interface IBranchMapping
    {
        /// <summary>
        /// Gets the session filter that selects the sessions this mapping applies to.
        /// </summary>
        string SessionFilter { get; }

        /// <summary>
        /// Gets the topic tree branch that matching sessions are mapped to.
        /// </summary>
        string TopicTreeBranch { get; }
    }
}
