using EvteNex.ClientInterface.Client.Content.Metadata.Record;
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
	/// <summary>
	/// A builder that constructs instances of IMCustomString fields
	/// that can be used to define metadata for a RECORD Topic. 
	/// <para>
	/// The RECORD topic type is derived from the CUSTOM base type and 
	/// allows a custom field handler to be installed that will be used when parsing
	/// field types. The default parse method from IMCustomString returns no custom 
	/// field inheritance behaviour and will revert back to STRING behaviour, see 
	/// methods #setHandler and #setDefault for instructions on how to
	/// set up a valid custom type with inheritance behaviour.
	/// </para>
	/// <para>
	/// IMStructured field defaults are inherited using the
	/// handler specified when validating the value and its context.
	/// For example:
	/// </para>
	/// </summary>
	/// <example>
	/// <code>
	/// {@code
	///    IMCustomStringBuilder fooSub = IMRecordBuilder
	///     .create(ISimpleQualifiedName.createFromString("FOO"), CustomContentInheritedDefaultFieldHandler.class.getName())
	///     .setDefault("DefaultFooValue")
	///     .build();
	/// }
	/// </code>
	/// <code>
	/// {@code
	///    IMCustomString bar = IMRecordBuilder
	///    .create(new SimpleQualifiedName("BAR"), CustomContentInheritedDefaultFieldHandler.class.getName())
	///    .setDefault("DefaultBarValue")
	///    .addField(new SimpleQualifiedName("FOO"), fooSub)
	///    .build();
	/// }
	/// </code>
	/// </example>
	/// <seealso cref="IMStructuredBuilder"/>
	/// <seealso cref="IMStringBuilder"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMCustomStringBuilder : IMStringAbstractBuilder<IMCustomString, IMCustomStringBuilder>, IMNodeBuilder, IMStringAbstractStringBuilder
	{
        /// <summary>
        /// <para>
        /// This handler should map to the fully qualified class name of a custom existing, class
        /// that implements the interface {@link ICustomFieldHandler}. This is the preferred handler setting method,
        /// however it may also be set directly by calls to {@link #setHandler(String).
        /// </para>
        /// </summary>
        /// <example>
        /// <code>
        /// {@literal IMCustomStringBuilder builder}
        ///  {CustomContentInheritedDefaultFieldHandler customContent;
        ///  
        /// builder.setHandler(customContent.getClass().getName());
        /// </code> 
        /// </example>
        /// <param name="className">the fully qualified class name of a custom implementation of {@link ICustomFieldHandler}.</param>
        /// <returns>this instance.</returns>
        /// <seealso cref="IMNodeBuilder"/>
        IMCustomStringBuilder SetHandler(string className);
    }
}
