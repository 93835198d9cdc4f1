/*
 * Supplies a fixed pairing of a metadata codec and metadata defaults. Both are built once in the
 * constructor and can't be replaced from outside, so every caller of one context sees the same two
 * objects.
 */
using EvteNex.ClientInterface.Client.Content.Metadata.Record;
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{

    /// <summary>
    /// Default metadata context.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, " +
              "both of which are deprecated in this release. All metadata handling will be " +
              "removed in a future release.", false)]
    public class MetadataContext : IMetadataContext
    {
        ///<inheritdoc/>
        public IMetadataCodec MetadataCodec { get; private set; }

        ///<inheritdoc/>
        public IMetadataDefaults MetadataDefaults { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MetadataContext()
        {
            // Each context builds its own factory for its codec, so two contexts never share one.
            MetadataCodec = new MetadataCodec(new MetadataFactory());
            MetadataDefaults = new MetadataDefaults();
        }
    }
}
