/*
 * A string field whose value must be a whole number. Parse accepts anything Convert.ToInt64
 * accepts and returns it as invariant-culture digits. The initial default is "0", and empty values
 * are refused by default.
 */
using System;
using System.Globalization;
using EvteNex.ClientInterface.Client.Content.Xml;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MIntegerString : MString, IMIntegerString
    {
        public MIntegerString(MIntegerStringBuilder builder) : base(builder)
        {
        }

        public MIntegerString(MetadataField field, MGroup parent) : base(field, parent)
        {
        }

        public override MFieldType FieldType
        {
            get { return MFieldType.INTEGER_STRING; }
        }

        protected override string GetDisplayType()
        {
            return "Integer";
        }

        public override string GetDefaultInitialValue()
        {
            return "0";
        }

        /// <summary>
        /// Null yields the empty string if empty is allowed, otherwise DefaultValue. Example: "007"
        /// becomes "7", while "1.5" or a value outside the long range makes Convert.ToInt64 throw,
        /// which is reported as MetadataViolationException quoting the input.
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
                // Note: use conversion to long, then back to string to
                // identify invalid values - the string needs to be an integer, longs and integers
                // not containing any decimal points
                return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                throw new MetadataViolationException(string.Format("Unable to parse '{0}' as integer value.", obj));
            }
        }

        public override bool GetDefaultAllowsEmpty()
        {
            return false;
        }

        protected override MetadataDataType MetadataFieldType
        {
            get { return MetadataDataType.INTEGER_STRING; }
        }
    }
}
