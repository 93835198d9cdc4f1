using EvteNex.ClientInterface.Client.Content.Metadata.Record;
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// A builder of <see cref="IMIntegerString"/> fields for the metadata of a RECORD topic. The
    /// default value starts as "0" and empty values are not allowed at first.
    /// </summary>
    /// <seealso cref="IMetadataFactory.IntegerBuilder"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMIntegerStringBuilder : IMStringAbstractBuilder<IMIntegerString, IMIntegerStringBuilder>, IMNodeBuilder, IMStringAbstractStringBuilder
    {
        /// <summary>
        /// Set the default value of the field.
        /// </summary>
        /// <param name="value">The default value.</param>
        /// <returns>This builder.</returns>
        IMIntegerStringBuilder SetDefaultValue(int value);

        /// <summary>
        /// Set the default value of the field.
        /// </summary>
        /// <param name="value">The default value.</param>
        /// <returns>This builder.</returns>
        IMIntegerStringBuilder SetDefaultValue(decimal value);
    }
}
