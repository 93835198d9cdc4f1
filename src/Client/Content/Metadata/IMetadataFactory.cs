using EvteNex.ClientInterface.Client.Content.Metadata.Record;
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
    /// <summary>
    /// Makes the metadata of a RECORD topic: content, records and fields, directly or through
    /// builders, and turns metadata into XML and back.
    /// </summary>
    /// <example>
    /// <code>
    ///    var record = factory.RecordBuilder("Price")
    ///        .Add(factory.String("Currency"))
    ///        .Add(factory.Decimal("Bid", "0.00"))
    ///        .Build();
    ///    var content = factory.Content("Prices", record);
    /// </code>
    /// </example>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMetadataFactory
    {
        /// <summary>
        /// Create a builder of a content node.
        /// </summary>
        /// <param name="name">The name of the content.</param>
        /// <returns>A new builder.</returns>
        IMContentBuilder ContentBuilder(string name);

        /// <summary>
        /// Create a content node holding the given records, each once.
        /// </summary>
        /// <param name="name">The name of the content.</param>
        /// <param name="records">The records, at least one.</param>
        /// <returns>The content.</returns>
        IMContent Content(string name, params IMRecord[] records);

        /// <summary>
        /// Create a builder of a record node.
        /// </summary>
        /// <param name="name">The name of the record.</param>
        /// <returns>A new builder.</returns>
        IMRecordBuilder RecordBuilder(string name);

        /// <summary>
        /// Create a record node holding the given fields, each once.
        /// </summary>
        /// <param name="name">The name of the record.</param>
        /// <param name="fields">The fields, at least one.</param>
        /// <returns>The record.</returns>
        IMRecord Record(string name, params IMField[] fields);

        /// <summary>
        /// Create a builder of a string field.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <returns>A new builder.</returns>
        IMStringBuilder StringBuilder(string name);

        /// <summary>
        /// Create a string field with the empty string as its default value.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <returns>The field.</returns>
        IMString String(string name);

        /// <summary>
        /// Create a string field with the given default value.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The field.</returns>
        IMString String(string name, string defaultValue);

        /// <summary>
        /// Create a builder of an integer field.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <returns>A new builder.</returns>
        IMIntegerStringBuilder IntegerBuilder(string name);

        /// <summary>
        /// Create an integer field with "0" as its default value.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <returns>The field.</returns>
        IMIntegerString Integer(string name);

        /// <summary>
        /// Create an integer field with the given default value.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The field.</returns>
        IMIntegerString Integer(string name, string defaultValue);

        /// <summary>
        /// Create an integer field with the given default value.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The field.</returns>
        IMIntegerString Integer(string name, int defaultValue);

        /// <summary>
        /// Create an integer field with the given default value.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The field.</returns>
        IMIntegerString Integer(string name, decimal defaultValue);

        /// <summary>
        /// Create a builder of a decimal field, with a scale of 2.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <returns>A new builder.</returns>
        IMDecimalStringBuilder DecimalBuilder(string name);

        /// <summary>
        /// Create a decimal field with a scale of 2 and "0.00" as its default value.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <returns>The field.</returns>
        IMDecimalString Decimal(string name);

        /// <summary>
        /// Create a decimal field with a scale of 2 and the given default value.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The field.</returns>
        IMDecimalString Decimal(string name, string defaultValue);

        /// <summary>
        /// Create a decimal field with a scale of 2 and the given default value.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The field.</returns>
        IMDecimalString Decimal(string name, double defaultValue);

        /// <summary>
        /// Create a decimal field with a scale of 2 and the given default value.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The field.</returns>
        IMDecimalString Decimal(string name, decimal defaultValue);

        /// <summary>
        /// Create a builder of a custom string field.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="handler">The class name of the field's <see cref="ICustomFieldHandler"/>.</param>
        /// <returns>A new builder.</returns>
        IMCustomStringBuilder CustomBuilder(string name, string handler);

        /// <summary>
        /// Create a custom string field.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="handlerClass">The class name of the field's <see cref="ICustomFieldHandler"/>.</param>
        /// <returns>The field.</returns>
        IMCustomString CustomString(string name, string handlerClass);

        /// <summary>
        /// Encode metadata as XML.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <returns>The XML, or an empty string if the metadata could not be encoded.</returns>
        string EncodeAsXml(IMNode metadata);

        /// <summary>
        /// Encode metadata as XML.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <param name="format">Whether the XML is wanted laid out for reading; an implementation may ignore it.</param>
        /// <returns>The XML, or an empty string if the metadata could not be encoded.</returns>
        string EncodeAsXml(IMNode metadata, bool format);

        /// <summary>
        /// Decode metadata from XML: a field, a record or a whole content.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <returns>The metadata, or null if the XML describes none of the three.</returns>
        IMNode DecodeFromXml(string xml);
    }
}
