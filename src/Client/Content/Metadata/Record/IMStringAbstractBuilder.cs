using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// The setters that every builder of a string field has.
    /// </summary>
    /// <typeparam name="T">The type of field built.</typeparam>
    /// <typeparam name="TB">The type of the builder, returned by its setters so that calls can be chained.</typeparam>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMStringAbstractBuilder<T, TB> : IMNodeBuilder<T, TB>
    {
        /// <summary>
        /// Set the value the field takes when none is given.
        /// </summary>
        /// <param name="value">The default value; it may be empty only when empty values are allowed.</param>
        /// <returns>This builder.</returns>
        /// <exception cref="ArgumentException">The value is null, or empty when empty values are not allowed.</exception>
        TB SetDefaultValue(string value);

        /// <summary>
        /// Set whether the field may hold an empty string.
        /// </summary>
        /// <param name="allowsEmpty">Whether empty values are allowed.</param>
        /// <returns>This builder.</returns>
        /// <exception cref="ArgumentException">Empty values are refused while the default value is empty.</exception>
        TB SetAllowsEmpty(bool allowsEmpty);
    }
}
