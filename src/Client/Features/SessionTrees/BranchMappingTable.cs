using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{

    /// <summary>
    /// Implementation of a branch mapping table.
    /// </summary>
    internal sealed class BranchMappingTable : IBranchMappingTable
    {
        /// <summary>
        /// Gets the mappings between clients and branches.
        /// </summary>
        public IReadOnlyCollection<IBranchMapping> BranchMappings { get; }

        /// <summary>
        /// Gets or sets the branch on which these mappings occur.
        /// </summary>
        public string SessionTreeBranch { get; set; }

        /// <summary>
        /// Instantiates a new BranchMappingTable.
        /// </summary>
        public BranchMappingTable(string sessionTreeBranch,
            List<IBranchMapping> branchMappings)
        {
            SessionTreeBranch = sessionTreeBranch;
            // The list is stored by reference, not copied. It is exposed read-only here, but
            // whoever passed it can still change it. The builder and serializer always pass a
            // fresh list.
            BranchMappings = branchMappings;
        }

        /// <summary>
        /// Gets the hashcode for this object.
        /// </summary>
        /// <returns>a hash code for this object.</returns>
        public override int GetHashCode()
        {
            // SessionTreeBranch must be non-null or this throws. The mapping hash depends on
            // order, as Equals does.
            return 31 * SessionTreeBranch.GetHashCode() + HashCode.GetValueHashCode(BranchMappings);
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
            // Any IBranchMappingTable can be equal to this one. Mappings must match one for one in
            // the same order.
            if (!(obj is IBranchMappingTable))
            {
                return false;
            }

            IBranchMappingTable other = (IBranchMappingTable)obj;
            return SessionTreeBranch.Equals(other.SessionTreeBranch)
                   && BranchMappings.SequenceEqual(other.BranchMappings);
        }

        /// <summary>
        /// Returns a string representation of this object; useful for debugging.
        /// </summary>
        /// <returns>a String presentation of this object.</returns>
        public override string ToString()
        {
            // Two mappings give "[b -> BranchMappings=[[f -> x], [g -> y]] ]", using
            // BranchMapping.ToString for each element.
            return "[" + SessionTreeBranch + " -> BranchMappings=" + "["
                                           + string.Join(", ", BranchMappings) + "] ]";
        }
    }
}
