using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// The children that a builder of a group hands to the group it builds.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    internal interface IMGroupAbstractGroupBuilder : IMNodeBuilder
    {
        /// <summary>
        /// The children added so far, in order, each with its multiplicity.
        /// </summary>
        List<MChildDetails> Children { get; }
    }
}
