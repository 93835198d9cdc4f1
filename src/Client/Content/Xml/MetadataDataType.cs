using System;

namespace EvteNex.ClientInterface.Client.Content.Xml
{

    /// <summary>
    /// The data type of a metadata field, written as the "type" attribute of a field element.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE " +
              "Topics, both of which are deprecated in this release. All metadata " +
              "handling will be removed in a future release.", false)]
    public enum MetadataDataType {

        /// <remarks/>
        STRING,

        /// <remarks/>
        INTEGER_STRING,

        /// <remarks/>
        DECIMAL_STRING,

        /// <remarks/>
        CUSTOM_STRING,
    }
}
