using EvteNex.ClientInterface.Client.Content.Metadata.Record;
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// A builder of <see cref="IMDecimalString"/> fields for the metadata of a RECORD topic. The
    /// scale starts at 2, the default value as "0.00", and empty values are not allowed at first.
    /// </summary>
    /// <seealso cref="IMetadataFactory.DecimalBuilder"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMDecimalStringBuilder : IMStringAbstractBuilder<IMDecimalString, IMDecimalStringBuilder>, IMNodeBuilder, IMStringAbstractStringBuilder
    {
        /// <summary>
        /// Set the number of decimal places of the field's values.
        /// </summary>
        /// <param name="scale">The number of decimal places.</param>
        /// <returns>This builder.</returns>
        IMDecimalStringBuilder SetScale(int scale);

        /// <summary>
        /// Set the default value of the field.
        /// </summary>
        /// <param name="value">The default value.</param>
        /// <returns>This builder.</returns>
        IMDecimalStringBuilder SetDefaultValue(double value);

        /// <summary>
        /// Set the default value of the field.
        /// </summary>
        /// <param name="value">The default value.</param>
        /// <returns>This builder.</returns>
        IMDecimalStringBuilder SetDefaultValue(decimal value);
    }
}
