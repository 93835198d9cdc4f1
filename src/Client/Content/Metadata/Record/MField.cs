/*
 * Base for leaf field nodes. Its NodeType is FIELD, and each subclass supplies its own
 * MetadataFieldType. FromMetadataField maps a decoded MetadataField to the matching subclass by
 * its Type.
 */
using System;
using EvteNex.ClientInterface.Client.Content.Xml;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal abstract class MField : MNode, IMField
    {
        public virtual MFieldType FieldType { get; set; }

        protected abstract MetadataDataType MetadataFieldType { get; }

        protected MField(IMNodeBuilder builder) : base(builder)
        {
            // empty
        }

        protected MField(MetadataNode field, MGroup parent) : base(field, parent)
        {
            // empty
        }

        public override MetadataNodeType NodeType
        {
            get { return MetadataNodeType.FIELD; }
        }

        /// <summary>
        /// Used by MGroup when decoding children, with parent passed through to the field's
        /// constructor. Types other than the four handled ones throw ArgumentException, which
        /// aborts decoding of the enclosing group.
        /// </summary>
        public static MField FromMetadataField(MetadataField field, MGroup parent)
        {
            switch (field.Type)
            {
                case MetadataDataType.CUSTOM_STRING:
                    return new MCustomString(field, parent);

                case MetadataDataType.DECIMAL_STRING:
                    return new MDecimalString(field, parent);

                case MetadataDataType.INTEGER_STRING:
                    return new MIntegerString(field, parent);

                case MetadataDataType.STRING:
                    return new MString(field, parent);

                default:
                    throw new ArgumentException(string.Format("Unexpected type: {0}.", field.GetType()));
            }
        }
    }
}
