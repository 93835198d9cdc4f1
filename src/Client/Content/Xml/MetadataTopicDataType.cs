using System;

namespace EvteNex.ClientInterface.Client.Content.Xml
{

    /// <summary>
    /// The data type of the topic whose content a metadata message describes, written as the
    /// "topicDataType" attribute of a message element.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE " +
              "Topics, both of which are deprecated in this release. All metadata " +
              "handling will be removed in a future release.", false)]
    public enum MetadataTopicDataType {

        /// <remarks/>
        RECORD,
    }
}
