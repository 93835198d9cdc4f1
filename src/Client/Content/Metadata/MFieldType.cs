using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// The types of a metadata field.
    /// </summary>
    /// <seealso cref="IMField.FieldType"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public enum MFieldType
    {
        /// <summary>A string field.</summary>
        STRING,

        /// <summary>A string field holding an integer.</summary>
        INTEGER_STRING,

        /// <summary>A string field holding a decimal number with a fixed scale.</summary>
        DECIMAL_STRING,

        /// <summary>A string field whose values a custom handler checks.</summary>
        CUSTOM_STRING
    }
}
