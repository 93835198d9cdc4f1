using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// Builds an <see cref="IRecord"/> by field name, using record metadata to check and format
    /// each value. Each field starts with its default value; a repeating field starts with its
    /// minimum number of default values.
    /// </summary>
    /// <seealso cref="IRecordFactory.NewRecordBuilder(Metadata.IMRecord)"/>
    /// <seealso cref="IRecordFactory.NewDeltaRecordBuilder(Metadata.IMRecord)"/>
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release and will be removed in a future release. Equivalent record based data manipulation can be achieved using the RECORD_V2 data type.", false)]
    public interface IRecordStructuredBuilder
    {
        /// <summary>
        /// Set the values of the named field, replacing those it had. A field that does not repeat
        /// takes at most one value.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="values">The values.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="Metadata.MetadataViolationException">The field is unknown, or the values do not fit it.</exception>
        IRecordStructuredBuilder Set(string name, params object[] values);

        /// <summary>
        /// Set the values of the named field, replacing those it had. A field that does not repeat
        /// takes at most one value.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="values">A collection of values.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="Metadata.MetadataViolationException">The field is unknown, or the values do not fit it.</exception>
        IRecordStructuredBuilder Set(string name, ICollection<object> values);

        /// <summary>
        /// Add values to the end of those of the named field. For a field that does not repeat this
        /// is the same as <see cref="Set(string, object[])"/>.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="values">The values.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="Metadata.MetadataViolationException">The field is unknown, or the values do not fit it.</exception>
        IRecordStructuredBuilder Add(string name, params object[] values);

        /// <summary>
        /// Add values to the end of those of the named field. For a field that does not repeat this
        /// is the same as <see cref="Set(string, ICollection{object})"/>.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="values">A collection of values.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="Metadata.MetadataViolationException">The field is unknown, or the values do not fit it.</exception>
        IRecordStructuredBuilder Add(string name, ICollection<object> values);

        /// <summary>
        /// Set one value of a repeating field.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="index">The position of the value within the field, from 0.</param>
        /// <param name="value">The value.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="Metadata.MetadataViolationException">The field is unknown or does not repeat, or the value does not fit it.</exception>
        IRecordStructuredBuilder Set(string name, int index, object value);

        /// <summary>
        /// Set the value that stands for an empty field. A field that allows empty values takes it
        /// as it is, without checking it.
        /// </summary>
        /// <param name="value">The empty field value.</param>
        /// <returns>This instance.</returns>
        IRecordStructuredBuilder EmptyFieldValue(string value);

        /// <summary>
        /// Reset every field back to its starting values.
        /// </summary>
        /// <returns>This instance.</returns>
        IRecordStructuredBuilder Reset();

        /// <summary>
        /// Build a record holding the values of the fields in the order of the metadata.
        /// </summary>
        /// <returns>The new record.</returns>
        IRecord Build();
    }
}
