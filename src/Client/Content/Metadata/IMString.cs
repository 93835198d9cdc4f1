using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// The metadata of a field whose value is a string.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMString : IMField
    {
        /// <summary>
        /// The value the field takes when none is given.
        /// </summary>
        string DefaultValue { get; }

        /// <summary>
        /// Whether the field may hold an empty string.
        /// </summary>
        bool AllowsEmpty { get; }
    }
}
