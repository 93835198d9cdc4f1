using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// The settings that a builder of a string field hands to the field it builds.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMStringAbstractStringBuilder : IMNodeBuilder
    {
        /// <summary>
        /// The default value set so far.
        /// </summary>
        string DefaultValue { get; }

        /// <summary>
        /// Whether empty values are allowed so far.
        /// </summary>
        bool AllowsEmpty { get; }
    }
}
