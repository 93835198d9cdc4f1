using System;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.TopicSelectors {

    /// <summary>
    /// Implementation of an object describing whether selection is for exact matches on
    /// the pattern (first member), matches of topics which are descendants of the
    /// pattern (second member) or both exact matches and their descendants (third member).
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.", false)]
    internal class DescendantQualifier : AdvancedEnum<DescendantQualifier>
    {

        /// <summary>
        /// The enumeration which describes how matches should result in selections.
        /// </summary>
        private enum DescendantQualifierEnum
        {
            /// <summary>
            /// Each member pairs with one public static instance below.
            /// </summary>
            MATCH,                  // Select exact matches only
            DESCENDANTS_OF_MATCH,   // Select descendants of matches only
            MATCH_AND_DESCENDANTS   // Select exact matches and their descendants
        }

        /// <summary>
        /// The a DescendantQualifier which represents the case of the TopicType
        /// being associated with an exact match of the pattern.
        /// </summary>
        public static readonly DescendantQualifier MATCH = new DescendantQualifier(DescendantQualifierEnum.MATCH);

        /// <summary>
        /// The a DescendantQualifier which represents the case of the TopicType
        /// being associated with a topic descendant of an exact match.
        /// </summary>
        public static readonly DescendantQualifier DESCENDANTS_OF_MATCH = new DescendantQualifier(DescendantQualifierEnum.DESCENDANTS_OF_MATCH);

        /// <summary>
        /// A DescendantQualifier which represents the case of the TopicType being
        /// associated with an exact match of the pattern and also any descendant
        /// of an exact match.
        /// </summary>
        public static readonly DescendantQualifier MATCH_AND_DESCENDANTS = new DescendantQualifier(DescendantQualifierEnum.MATCH_AND_DESCENDANTS);

        /// <summary>
        /// Constructor for the sorts of route which are allowed.
        /// </summary>
        /// <param name="qualifier">What descendants should be allowed to match.</param>
        private DescendantQualifier(DescendantQualifierEnum qualifier)
        {
            // The constructor is private, so the three static instances are the only values.
            INTERNAL_ENUM = qualifier;
        }

        /// <summary>
        /// Whether the pattern should match the name.
        /// </summary>
        /// <returns>If successfully selects.</returns>
        public bool IncludesMatch()
        {
            // True for MATCH and MATCH_AND_DESCENDANTS.
            return !this.Equals(DESCENDANTS_OF_MATCH);
        }

        /// <summary>
        /// Whether the pattern should match descendants of the name.
        /// </summary>
        /// <returns>If successfully selects.</returns>
        public bool IncludesDescendants()
        {
            // True for DESCENDANTS_OF_MATCH and MATCH_AND_DESCENDANTS, so MATCH_AND_DESCENDANTS
            // reports true for both this and IncludesMatch.
            return !this.Equals(MATCH);
        }

    }
}
