using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// The metadata of a field of a record.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMField : IMNode
    {
        /// <summary>
        /// The type of the field.
        /// </summary>
        MFieldType FieldType { get; }
    }
}
