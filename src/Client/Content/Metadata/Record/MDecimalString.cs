/*
 * A string field holding a decimal number with a fixed scale. Scale comes from the builder, or
 * from a decoded field's Scale text, with 2 used when that text is absent. It is written back as
 * invariant-culture text on encoding. Parse normalises input through ParseDecimal using that scale
 * and turns any failure into MetadataViolationException. Empty values are refused by default.
 */
using System;
using System.Globalization;
using System.Text;
using EvteNex.ClientInterface.Client.Content.Xml;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MDecimalString : MString, IMDecimalString
    {
        public int Scale { get; private set; }

        public override string DefaultValue
        {
            get { return theDefaultValue; }
            set { theDefaultValue = value; }
        }

        public override bool InitialAllowsEmpty
        {
            get { return false; }
        }
        /// <summary>
        /// Starts as "0.00", matching GetDefaultInitialValue.
        /// </summary>
        private string theDefaultValue = "0.00";

        public MDecimalString(MDecimalStringBuilder builder) : base(builder)
        {
            Scale = builder.Scale;
        }

        public MDecimalString(MetadataField field, MGroup parent) : base(field, parent)
        {
            var scale = field.Scale;
            // Convert.ToInt32 throws if the scale text is not an integer. A null scale falls back
            // to 2, the same default MDecimalStringBuilder uses.
            Scale = scale != null ? Convert.ToInt32(scale) : 2;
        }

        public override MFieldType FieldType
        {
            get { return MFieldType.DECIMAL_STRING; }
        }

        protected override string GetDisplayType()
        {
            return "Decimal";
        }

        public override string GetDefaultInitialValue()
        {
            return "0.00";
        }

        /// <summary>
        /// Null gives the empty string if the field allows empty, otherwise DefaultValue. Other
        /// input is converted with ToString. An empty string is kept only when empty is allowed;
        /// otherwise it goes to ParseDecimal. Any exception from ParseDecimal is rethrown as
        /// MetadataViolationException quoting the input.
        /// </summary>
        public override object Parse(object obj)
        {
            if (obj == null)
            {
                return AllowsEmpty ? string.Empty : DefaultValue;
            }

            try
            {
                var value = obj.ToString();
                if (AllowsEmpty && string.Empty.Equals(value))
                {
                    return string.Empty;
                }
                return value.ParseDecimal(Scale);
            }
            catch (Exception)
            {
                throw new MetadataViolationException(string.Format("Unable to parse '{0}' as decimal value.", obj));
            }
        }

        public override bool GetDefaultAllowsEmpty()
        {
            return false;
        }

        protected override MetadataDataType MetadataFieldType
        {
            get { return MetadataDataType.DECIMAL_STRING; }
        }

        public override MetadataNode ToMetadataObject()
        {
            var field = base.ToMetadataObject() as MetadataField;
            if (field != null)
            {
                // Invariant culture keeps the scale as plain digits, e.g. 2 becomes "2", which the
                // decoding constructor reads back with Convert.ToInt32.
                field.Scale = Scale.ToString(CultureInfo.InvariantCulture);
            }
            return field;
        }

        /// <summary>
        /// Fields that differ only by scale, such as 2 and 3, are unequal even when everything
        /// compared by the base matches.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (base.Equals(obj))
            {
                var other = obj as MDecimalString;
                if (other != null)
                {
                    return Scale == other.Scale;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(base.GetHashCode(), new []{Scale});
        }

        public override string ToString()
        {
            var value = new StringBuilder(base.ToString());
            value.AppendFormat(", scale={0}", Scale);
            return value.ToString();
        }
    }
}
