namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{

    /// <summary>
    /// Implementation of a branch mapping.
    /// </summary>
    internal sealed class BranchMapping : IBranchMapping
    {
        /// <summary>
        /// Gets or sets the filter used to map a client to a topic tree branch.
        /// </summary>
        public string SessionFilter { get; set; }

        /// <summary>
        /// Gets or sets the branch to which the matching client sessions are mapped.
        /// </summary>
        public string TopicTreeBranch { get; set; }

        /// <summary>
        /// Instantiates a new BranchMapping.
        /// </summary>
        public BranchMapping(string sessionFilter,
            string topicTreeBranch)
        {
            // Stored without checks. Both values must be non-null for GetHashCode and Equals to
            // work.
            SessionFilter = sessionFilter;
            TopicTreeBranch = topicTreeBranch;
        }

        /// <summary>
        /// Gets the hashcode for this object.
        /// </summary>
        /// <returns>a hash code for this object.</returns>
        public override int GetHashCode()
        {
            // Order-sensitive combination. With filter hash 1 and branch hash 2 this gives 31 * 1
            // + 2 = 33; swapping the strings gives 31 * 2 + 1 = 63.
            return 31 * SessionFilter.GetHashCode() + TopicTreeBranch.GetHashCode();
        }

        /// <summary>
        /// Evaluates equality of this object.
        /// </summary>
        /// <param name="obj">the object this object is being compared to for equality.</param>
        /// <returns>true iff this object is semantically equal to the specified object.</returns>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            // Any IBranchMapping is accepted, so a mapping of another type compares equal when
            // both strings match.
            if (!(obj is IBranchMapping))
            {
                return false;
            }

            IBranchMapping other = (IBranchMapping)obj;
            // string.Equals is ordinal and case-sensitive.
            return SessionFilter.Equals(other.SessionFilter) && TopicTreeBranch.Equals(other.TopicTreeBranch);
        }

        /// <summary>
        /// Returns a string representation of this object; useful for debugging.
        /// </summary>
        /// <returns>a String presentation of this object.</returns>
        public override string ToString()
        {
            return "[" + SessionFilter + " -> " + TopicTreeBranch + "]";
        }
    }
}
