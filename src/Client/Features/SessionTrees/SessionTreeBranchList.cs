using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Features.SessionTrees
{

    /// <summary>
    /// Wrapper for a list of mappings.
    /// </summary>
    internal class SessionTreeBranchList
    {
        /// <summary>
        /// Stays null when the constructor receives null.
        /// </summary>
        public List<string> Paths { get; private set; }

        public SessionTreeBranchList(List<string> strings)
        {
            // With null input Paths is left null, so code reading it must allow for null.
            if (strings != null) {
                Paths = strings;
            }
        }

        /// <summary>
        /// Gets the hashcode for this object.
        /// </summary>
        /// <returns>a hash code for this object.</returns>
        public override int GetHashCode()
        {
            return HashCode.GetValueHashCode(Paths);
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
            if (!(obj is SessionTreeBranchList))
            {
                return false;
            }

            SessionTreeBranchList other = (SessionTreeBranchList)obj;
            // Order-sensitive: the same paths in another order are not equal.
            return Paths.SequenceEqual(other.Paths);
        }
    }
}
