using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// The metadata used for content and for fields when none is given.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMetadataDefaults
    {
        /// <summary>
        /// The default metadata of the content of a RECORD topic.
        /// </summary>
        object DefaultContentMetadata { get; }

        /// <summary>
        /// The default metadata of a field, as of a SINGLE_VALUE topic.
        /// </summary>
        object DefaultFieldMetadata { get; }
    }
}
