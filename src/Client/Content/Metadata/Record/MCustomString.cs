/*
 * A string field that also carries a handler class name. The name comes from the builder or from a
 * decoded MetadataField. It is written back on encoding and takes part in equality, hashing and
 * the text form.
 */
using System;
using System.Text;
using EvteNex.ClientInterface.Client.Content.Xml;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MCustomString : MString, IMCustomString
    {
        public string Handler { get; private set; }

        public override MFieldType FieldType
        {
            get { return MFieldType.CUSTOM_STRING; }
        }

        protected override MetadataDataType MetadataFieldType
        {
            get { return MetadataDataType.CUSTOM_STRING; }
        }

        public MCustomString(MCustomStringBuilder builder) : base(builder)
        {
            Handler = builder.Handler;
        }

        /// <summary>
        /// A missing or empty handler name in decoded metadata becomes string.Empty, so Handler is
        /// non-null for objects built this way.
        /// </summary>
        public MCustomString(MetadataField field, MGroup parent) : base(field, parent)
        {
            var handlerClassName = field.CustomFieldHandlerClassName;
            Handler = !string.IsNullOrEmpty(handlerClassName) ? handlerClassName : string.Empty;
        }

        protected override string GetDisplayType()
        {
            return "Custom String";
        }

        /// <summary>
        /// The base produces the MetadataField, and this override adds the handler name when one is
        /// set.
        /// </summary>
        public override MetadataNode ToMetadataObject()
        {
            var field = (MetadataField) base.ToMetadataObject();
            if (Handler != null)
            {
                field.CustomFieldHandlerClassName = Handler;
            }
            return field;
        }

        /// <summary>
        /// Equal only if the base comparison passes, the other object is also an MCustomString, and
        /// the handler names match exactly, using an ordinal, case-sensitive comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (base.Equals(obj))
            {
                var other = obj as MCustomString;
                if (other != null)
                {
                    return Handler.Equals(other.Handler);
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(base.GetHashCode(), new []{Handler});
        }

        public override string ToString()
        {
            var value = new StringBuilder(base.ToString());
            value.AppendFormat(", handler={0}.", Handler);
            return value.ToString();
        }
    }
}
