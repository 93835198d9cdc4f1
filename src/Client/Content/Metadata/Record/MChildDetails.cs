using EvteNex.ClientInterface.Client.Content.Metadata;
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{

    /// <summary>
    /// Details on children in a group.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, " +
              "both of which are deprecated in this release. All metadata handling will be " +
              "removed in a future release.", false)]
    internal class MChildDetails
    {
        /// <summary>
        /// Construct with details.
        /// </summary>
        /// @param node
        ///     Child of group.
        /// @param multiplicity
        ///     Multiplicity.
        public MChildDetails(IMNode node, Multiplicity multiplicity)
        {
            // Both are stored as given references, and the private setters keep them fixed after
            // construction.
            Node = node;
            Multiplicity = multiplicity;
        }

        /// <summary>
        /// Node.
        /// </summary>
        /// <value>
        /// The node value.
        /// </value>
        public IMNode Node { get; private set; }

        /// <summary>
        /// Multiplicity.
        /// </summary>
        /// <value>
        /// The multiplicity value.
        /// </value>
        public Multiplicity Multiplicity { get; private set; }
    }
}
