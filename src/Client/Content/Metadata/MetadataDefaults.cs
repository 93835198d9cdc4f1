/*
 * Returns fixed default metadata objects: content metadata comes from the record topic schema and
 * field metadata from the single-value topic schema, each read from a static SCHEMA field on every
 * get.
 */
using System;
using EvteNex.ClientInterface.Client.Content.Xml;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.TopicDetails.Details;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{

    /// <summary>
    /// Default metadata for content and fields.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, " +
              "both of which are deprecated in this release. All metadata handling will be " +
              "removed in a future release.", false)]
    public class MetadataDefaults : IMetadataDefaults {

        ///<inheritdoc/>
        public object DefaultContentMetadata {
            // Typed as object, so callers must cast it to the schema's own type before use.
            get { return RecordTopicDetailsSchema.SCHEMA; }
        }

        ///<inheritdoc/>
        public object DefaultFieldMetadata {
            get { return SingleValueTopicDetailsSchema.SCHEMA; }
        }
    }
}
