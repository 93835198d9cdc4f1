using System;
using EvteNex.ClientInterface.Client.Content.Xml;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// The string specialisation of <c>IMNode</c>
    /// </summary>
    ///
    /// <seealso cref="IMString"/>

    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MString : MField, IMString
    {
        /// <summary>
        /// The allows empty setting for this metadata class.
        /// </summary>
        /// <value>
        /// Defaults to the attribute of the &lt;string&gt; element
        /// </value>
        ///
        /// <see cref="IMString.AllowsEmpty"/>
        public virtual bool InitialAllowsEmpty { get; set; }

        /// <summary>
        /// The default value of this metadata class.
        /// </summary>
        /// <value>
        /// Defaults to the value of the attribute of the
        /// &lt;string&gt; element(or the empty string when absent).
        /// </value>
        ///
        /// <see cref="IMString.DefaultValue"/>
        public virtual string DefaultValue { get; set; }

        /// <summary>
        /// Gets and sets whether we allow an empty string or not.
        /// </summary>
        /// <value>
        /// Defaults to the attribute of the &lt;string&gt; element
        /// </value>
        ///
        /// <see cref="IMString.AllowsEmpty"/>
        public bool AllowsEmpty { get; set; }

        /// <summary>
        /// Gets the <c>FieldType</c> for this
        /// <c>IMString</c>.
        /// </summary>
        /// <value>The <c>FieldType</c></value>
        ///
        /// <seealso cref="IMField.FieldType"/>
        public override MFieldType FieldType => MFieldType.STRING;

        /// <summary>
        /// Gets whether we allow an empty string or not.
        /// </summary>
        /// <value>
        /// Defaults to the attribute of the &lt;string&gt; element
        /// </value>
        ///
        /// <see cref="IMString.AllowsEmpty"/>
        bool IMString.AllowsEmpty
        {
            get => AllowsEmpty;
        }
        protected override MetadataDataType MetadataFieldType => MetadataDataType.STRING;

        ///
        /// <summary>
        /// <para>
        /// Constructs the <c>IMString</c> using the builder.
        ///</para>
        /// </summary>
        ///
        /// <param name="builder">
        /// The builder containing the settings for this record.
        /// </param>
        public MString(IMStringAbstractStringBuilder builder) : base(builder)
        {
            // Values come from the builder, whose SetDefaultValue and SetAllowsEmpty checks have
            // already run.
            DefaultValue = builder.DefaultValue;
            AllowsEmpty = builder.AllowsEmpty;
        }
        public MString(MetadataField field, MGroup parent)
            : base(field, parent)
        {
            var theDefault = field.Default;
            // A missing default attribute falls back to GetDefaultInitialValue, which derived
            // classes can override.
            DefaultValue = (theDefault == null) ? GetDefaultInitialValue() : theDefault;

            // The XML path copies the attribute directly and does not call GetDefaultAllowsEmpty.
            AllowsEmpty = field.AllowsEmpty;
        }

        /// <summary>
        /// Can be overridden by derived classes.
        /// </summary>
        ///
        /// <returns>The default value</returns>
        public virtual string GetDefaultInitialValue()
        {
            return string.Empty;
        }

        /// <summary>
        /// Can be overridden by derived classes.
        /// </summary>
        ///
        /// <returns>The default value</returns>
        public virtual bool GetDefaultAllowsEmpty()
        {
            return true;
        }

        protected override string GetDisplayType()
        {
            return "String";
        }

        public override MetadataNode ToMetadataObject()
        {
            MetadataField field = new MetadataField();
            FillMetadataObject(field);
            // A null default is left off the metadata field rather than written as empty.
            if (DefaultValue != null)
            {
                field.Default = DefaultValue;
            }
            field.AllowsEmpty = AllowsEmpty;
            field.Type = MetadataFieldType;
            return field;
        }

        #region Implementation of IExternalString

        /// <summary>
        /// Parses from an externally formed string.
        /// </summary>
        ///
        /// <param name="obj">
        /// The string to parse; if null the empty string or the default
        /// value will be returned.
        /// </param>
        ///
        /// <returns>
        /// The string value. If <em>null</em> is specified this will be the
        /// empty string when empty strings are allowed, otherwise the
        /// default value.
        /// </returns>
        ///
        /// <seealso cref="IMString.Parse(object)"/>
        public virtual object Parse(object obj)
        {
            // A null input gives an empty string when empty is allowed, otherwise the configured
            // default.
            if (obj == null)
            {
                return AllowsEmpty ? string.Empty : DefaultValue;
            }

            // Any non-null object is accepted and converted with ToString; no format check happens
            // here.
            return obj.ToString();
        }

        #endregion Implementation of IExternalString
    }
}
