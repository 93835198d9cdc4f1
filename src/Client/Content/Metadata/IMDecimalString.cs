using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// The metadata of a string field whose value must be a decimal number, held with a fixed
    /// number of decimal places.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMDecimalString : IMString
    {
        /// <summary>
        /// The number of decimal places of the value.
        /// </summary>
        int Scale { get; }
    }
}
