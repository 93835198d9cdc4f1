/*
 * Builder for decimal string fields. The scale starts at 2, the default value starts at "0.00",
 * and empty values are not allowed initially. ValidateDefaultValue normalises a default using the
 * current scale, and SetScale re-applies it so the stored default follows a scale change. Build
 * passes the builder to MDecimalString.
 */
using System;
using System.Globalization;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MDecimalStringBuilder : MStringAbstractStringBuilder<IMDecimalString, IMDecimalStringBuilder>, IMDecimalStringBuilder
    {
        public int Scale { get; private set; }

        public MDecimalStringBuilder(string name) : base(name)
        {
            Scale = 2;
        }

        public override string InitialDefaultValue
        {
            get { return "0.00"; }
        }

        public override bool InitialAllowsEmpty
        {
            get { return false; }
        }

        public override IMDecimalString Build()
        {
            return new MDecimalString(this);
        }

        protected override IMDecimalStringBuilder ThisBuilder()
        {
            return this;
        }

        /// <summary>
        /// Only ArgumentOutOfRangeException from ParseDecimal is translated into ArgumentException;
        /// other exceptions propagate unchanged.
        /// </summary>
        public override string ValidateDefaultValue(string defaultValue)
        {
            try
            {
                return defaultValue.ParseDecimal(Scale);
            }
            catch (ArgumentOutOfRangeException)
            {
                throw new ArgumentException(string.Format("Invalid default value: '{0}'.", defaultValue));
            }
        }

        public IMDecimalStringBuilder SetScale(int scale)
        {
            // The current default is re-applied after the scale changes, so it is formatted with
            // the new scale. An empty default is skipped because it cannot be parsed.
            Scale = scale;
            var currentDefault = DefaultValue;
            if (currentDefault.Length > 0)
            {
                ForceSetDefaultValue(ValidateDefaultValue(currentDefault));
            }
            return this;
        }

        /// <summary>
        /// The double is converted to decimal first. A NaN, infinite or out-of-range value throws
        /// OverflowException from the decimal constructor.
        /// </summary>
        public IMDecimalStringBuilder SetDefaultValue(double value)
        {
            SetDefaultValue(new decimal(value));
            return this;
        }

        /// <summary>
        /// Invariant culture always gives a '.' separator, e.g. 12.5m becomes "12.5", whatever the
        /// current culture.
        /// </summary>
        public IMDecimalStringBuilder SetDefaultValue(decimal value)
        {
            SetDefaultValue(value.ToString(CultureInfo.InvariantCulture));
            return this;
        }
    }
}
