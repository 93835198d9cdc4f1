using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// What a session uses to handle metadata: a codec and the defaults.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMetadataContext
    {
        /// <summary>
        /// The codec that turns metadata into text and back.
        /// </summary>
        IMetadataCodec MetadataCodec { get; }

        /// <summary>
        /// The metadata used when a topic gives none.
        /// </summary>
        IMetadataDefaults MetadataDefaults { get; }
    }
}
