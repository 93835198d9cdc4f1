using System;
using EvteNex.ClientInterface.Client.Content.Xml;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// This is an implementation of the
    /// <see cref="IMRecord"/> interface.
    /// </summary>
    ///
    /// <seealso cref="IMRecordBuilder"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MRecord : MGroup, IMRecord
    {

        /// <summary>
        /// <para>
        /// Constructs a record using the builder.
        /// </para>
        /// </summary>
        ///
        /// <param name="builder">
        /// The builder containing the settings for this record.
        /// </param>
        public MRecord(MRecordBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// The parent is passed on so the base can decide whether the record's multiplicity
        /// attribute is parsed.
        /// </summary>
        public MRecord(MetadataRecord record, MGroup parent)
            : base(record, parent)
        {
        }

        /// <summary>
        /// <para>
        /// Returns a string representation of his node that represents the
        /// type.
        /// </para>
        /// </summary>
        ///
        /// <returns>
        /// A string object that is a representation of this class' type.
        /// </returns>
        protected override string GetDisplayType()
        {
            return "Record";
        }

        public override MetadataNode ToMetadataObject()
        {
            MetadataRecord record = new MetadataRecord();
            // The record adds only name and multiplicity; it writes no field-specific attributes.
            FillMetadataObject(record);
            return record;
        }

        public override MetadataNodeType NodeType => MetadataNodeType.RECORD;
    }
}
