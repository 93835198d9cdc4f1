using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{

    /// <summary>
    /// Implementation of a branch mapping table builder that supports building branch mapping tables.
    /// </summary>
    internal class BranchMappingTableBuilder : IBranchMappingTableBuilder
    {
        /// <summary>
        /// Keeps insertion order and allows duplicates. Both affect equality of this builder and of
        /// the tables it creates.
        /// </summary>
        private readonly List<IBranchMapping> mappings = new List<IBranchMapping>();

        /// <seealso cref="IBranchMappingTableBuilder.AddBranchMapping(string, string)"/>
        public IBranchMappingTableBuilder AddBranchMapping(string sessionFilter, string topicTreeBranch)
        {
            mappings.Add(new BranchMapping(sessionFilter, topicTreeBranch));
            return this;
        }

        /// <seealso cref="IBranchMappingTableBuilder.Create(string)"/>
        public IBranchMappingTable Create(string sessionTreeBranch)
        {
            // Passes a copy, so later AddBranchMapping or Reset calls never change a table that
            // was already created.
            return new BranchMappingTable(sessionTreeBranch, new List<IBranchMapping>(mappings));
        }

        /// <seealso cref="IBranchMappingTableBuilder.Reset()"/>
        public IBranchMappingTableBuilder Reset()
        {
            // Clears only this builder's list; tables already created keep their own copies.
            mappings.Clear();
            return this;
        }

        /// <summary>
        /// Gets the hashcode for this object.
        /// </summary>
        /// <returns>a hash code for this object.</returns>
        public override int GetHashCode()
        {
            // Hash is taken over the mappings in order, which matches the order-sensitive
            // SequenceEqual in Equals.
            return HashCode.GetValueHashCode(mappings);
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
            if (!(obj is BranchMappingTableBuilder))
            {
                return false;
            }

            BranchMappingTableBuilder other = (BranchMappingTableBuilder)obj;
            // Same mappings in a different order are not equal.
            return mappings.SequenceEqual(other.mappings);
        }
    }
}
