using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// How many times a metadata node occurs within its group: from <see cref="Minimum"/> to
    /// <see cref="Maximum"/>, for example "1" for exactly once, "0..1" for an optional node or "1..*"
    /// for one or more.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMNodeMultiplicity
    {
        /// <summary>
        /// The least number of occurrences.
        /// </summary>
        int Minimum { get; }

        /// <summary>
        /// The greatest number of occurrences; only meaningful when <see cref="HasMaximum"/> is true.
        /// </summary>
        int Maximum { get; }

        /// <summary>
        /// Whether the number of occurrences has an upper bound.
        /// </summary>
        bool HasMaximum { get; }

        /// <summary>
        /// Whether the node may occur more than once.
        /// </summary>
        bool IsRepeating { get; }

        /// <summary>
        /// Whether the node occurs at most once.
        /// </summary>
        bool IsSingle { get; }

        /// <summary>
        /// Whether the node occurs exactly once.
        /// </summary>
        bool IsSingleRequired { get; }

        /// <summary>
        /// Whether the node occurs once or not at all.
        /// </summary>
        bool IsSingleOptional { get; }

        /// <summary>
        /// Whether the number of occurrences is fixed, the minimum being the maximum.
        /// </summary>
        bool IsFixed { get; }

        /// <summary>
        /// Whether the number of occurrences may vary, the minimum and maximum differing.
        /// </summary>
        bool IsVariable { get; }
    }
}
