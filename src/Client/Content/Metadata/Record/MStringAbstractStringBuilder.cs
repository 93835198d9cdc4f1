using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// Abstract string builder class.
    /// </summary>
    ///
    /// <Typeparam name="T">
    /// The type of class to build.
    /// </Typeparam>
    /// <Typeparam name="TB">
    /// The type of builder to return.
    /// </Typeparam>
    ///

    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal abstract class MStringAbstractStringBuilder<T, TB> : MFieldAbstractBuilder<T, TB>, IMStringAbstractBuilder<T, TB>, IMStringAbstractStringBuilder
    {
        /// <summary>
        /// Gets the initial <c>DefaultValue</c> value for this
        /// builder instance.
        /// </summary>
        /// <see cref="IMString.DefaultValue"/>
        public virtual string InitialDefaultValue => string.Empty;

        /// <summary>
        /// Gets the initial <c>AllowsEmpty</c> value for this
        /// builder instance.
        /// </summary>
        /// <value>true</value>
        ///
        /// <seealso cref="IMString.AllowsEmpty"/>
        public virtual bool InitialAllowsEmpty => true;

        /// <summary>
        /// Gets whether empty strings are allowed.
        /// </summary>
        ///
        /// <seealso cref="IMString.AllowsEmpty"/>
        /// <value>Defaults to <c>InitialAllowsEmpty</c> above.</value>
        public bool AllowsEmpty { get; set; }

        /// <summary>
        /// Gets the default value to use.
        /// </summary>
        /// <seealso cref="IMString.DefaultValue"/>
        /// <value>Default is InitialDefaultValue above.</value>
        public string DefaultValue { get; private set; }

        /// <summary>
        /// Constructor accessible to derived classes.
        /// </summary>
        /// <param name="name">The field name</param>
        public MStringAbstractStringBuilder(string name)
            : base(name)
        {
            // The virtual Initial values are read in the base constructor, so a derived class
            // overriding them sets its own starting values, e.g. "0" and false for integers.
            DefaultValue = InitialDefaultValue;
            AllowsEmpty = InitialAllowsEmpty;
        }

        /// <summary>
        /// Set the default value to use.
        /// </summary>
        /// <param name="value">The new default value.</param>
        /// <returns>this</returns>
        ///
        /// <see cref="IMString.DefaultValue"/>
        /// <exception cref="ArgumentException"/>
        public TB SetDefaultValue(string value)
        {
            // Null is rejected outright; only a zero-length value depends on AllowsEmpty.
            if (value == null)
            {
                throw new ArgumentException("Null default value.");
            }

            // An empty default is refused when AllowsEmpty is false, so the default always
            // satisfies the empty-value rule.
            if (value.Length == 0 && !AllowsEmpty)
            {
                throw new ArgumentException("Default value empty when AllowsEmpty is false.");
            }
            // Derived classes may convert or reject the value here, after the null and empty
            // checks.
            DefaultValue = ValidateDefaultValue(value);

            return ThisBuilder();
        }

        public virtual string ValidateDefaultValue(string defaultValue)
        {
            return defaultValue;
        }

        /// <summary>
        /// Set the default value to the specified value without sanity checking.
        ///
        /// This is called from within the metadata parser classes only.
        /// </summary>
        protected void ForceSetDefaultValue(string defaultValue)
        {
            // This skips the null, empty and validation checks, so the stored default may break
            // the rules SetDefaultValue enforces.
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// Set whether or not this string can have zero length.
        /// </summary>
        /// <param name="allowsEmpty">
        /// Whether or not zero-length strings can be supplied.
        /// </param>
        /// <returns>this</returns>
        ///
        /// <see cref="IMString.AllowsEmpty"/>
        /// <exception cref ="ArgumentException" />
        TB IMStringAbstractBuilder<T, TB>.SetAllowsEmpty(bool allowsEmpty)
        {
            // This mirrors the check in SetDefaultValue: empty cannot be turned off while the
            // current default is empty, so set a non-empty default first.
            if (allowsEmpty == false && DefaultValue.Length == 0)
            {
                throw new ArgumentException("allowsEmpty cannot be false if default value is empty.");
            }
            AllowsEmpty = allowsEmpty;
            return ThisBuilder();
        }
    }
}
