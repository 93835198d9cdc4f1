using System;
using System.Globalization;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// This is an implementation of the
    /// <see cref="IMIntegerString"/>
    /// </summary>
    ///
    /// <seealso cref="IMIntegerString"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MIntegerStringBuilder : MStringAbstractStringBuilder<IMIntegerString, IMIntegerStringBuilder>, IMIntegerStringBuilder
    {
        /// <summary>
        /// <para>
        /// Constructor for internal use only.
        /// </para>
        /// </summary>
        ///
        /// <param name="name">The name of the node</param>
        public MIntegerStringBuilder(string name) : base(name)
        {
        }

        /// <summary>
        /// Value is "0" to match ANSI C client.
        /// </summary>
        public override string InitialDefaultValue => "0";

        /// <summary>
        /// Value is false to match ANSI C client.
        /// </summary>
        public override bool InitialAllowsEmpty => false;

        /// <summary>
        /// Text that is not empty must parse as a 64-bit integer, as field values do; it is then
        /// returned as is.
        /// </summary>
        public override string ValidateDefaultValue(string defaultValue)
        {
            try
            {
                if (defaultValue.Length > 0)
                {
                    Convert.ToInt64(defaultValue);
                }
                return defaultValue;
            }
            catch (Exception)
            {
                throw new ArgumentException("Invalid default value for an integer.");
            }
        }

        public override IMIntegerString Build()
        {
            return new MIntegerString(this);
        }

        protected override IMIntegerStringBuilder ThisBuilder()
        {
            return this;
        }
        
        /// <summary>
        /// The int is converted with the current culture before reaching SetDefaultValue(string),
        /// so it goes through the same null and empty checks.
        /// </summary>
        public IMIntegerStringBuilder SetDefaultValue(int value)
        {
            SetDefaultValue(Convert.ToString(value));
            return this;
        }

        /// <summary>
        /// The invariant culture keeps the decimal separator a period whatever the thread culture,
        /// so 1.5 always becomes "1.5".
        /// </summary>
        public IMIntegerStringBuilder SetDefaultValue(decimal value)
        {
            SetDefaultValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            return this;
        }
    }
}
