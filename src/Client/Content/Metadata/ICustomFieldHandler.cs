using System;
using System.Runtime.Serialization;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
	/// <summary>
	///  <para>
	/// Topics with a RECORD datatype can have an additional custom parsing extension.
	/// Instances of this interface allow custom parsing behaviours to be associated with topic field data. An example could
	/// be a custom field type which only allows odd values. The custom implementation of ICustomFieldHandler can be invoked
	/// by the {@link #parse()} method when setting values on a record.Topic.Metadata.Record.IMRecordBuilder
	/// </para>
	/// <para>
	/// This interface must be implemented by classes and interfaces used to implement
	/// custom handler classes, which are referred to using the {@link IMCustomFieldBuilder#setHandler(String)}
	/// and {@link IMCustomField#getHandler() methods. If your custom handler requires serialization support
	/// it can also extend {@link ISerializable} which is part the the .Net standard API.
	/// </para>
	/// <para>
	/// Equals methods must be implemented to allow comparison of handler instances, the {@link AreEqual()} method
	/// allows a user to plug in their own implementation here or alternatively they can use the supplied method
	///{@link LongIncrementFieldHandler#areEqual(Object, Object)}.
	/// </para>
	/// 
	/// </summary>
	/// <see cref="IMStructured"/>
	/// <see cref="Record.IMRecordBuilder"/>
	/// <seealso cref="IMCustomFieldBuilder#setHandler(String)">
	/// <seealso cref="IMCustomField#getHandler()">
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface ICustomFieldHandler : ISerializable
	{
        /// <summary>
        /// Used to set the value that will be used for the fields where no initial value was supplied and no topic value is available.
        /// </summary>
        object InitialDefaultValue { get; set; }

        /// <summary>
        /// Parse the object and convert it to a string for use in the topic value.This method may be called many times.
        /// This method must handle null and EMPTY (@EMPTY),  since these values are said to be a valid input for this method.
        /// If a null is passed to this method and the method wishes to handle nulls this should be returned, if nulls aren't handled
        /// the method should throw an exception. The value of EMPTY is discussed in the next section.
        /// </summary>
        /// <param name="obj">the object obj to parse</param>
        /// <returns>parsed object.</returns>
        object Parse(object obj);

        /// <summary>
        /// Determine whether the two field values supplied are equal, see the supplied implementation
        /// LongIncrementFieldHandler.areEqual for an example. Error checking and argument validation are
        /// carried out in this method to allow different implementations to be plugged in easily.
        /// </summary>
        /// <param name="source">source the first object that will be compared to discover if they are equal.</param>
        /// <param name="target">target the second object that will be compared to discover if they are equal.</param>
        /// <returns>true if the objects are equal.</returns>
        /// <exception cref="InvalidOperationException">if the objects are not of the expected type.</exception>
        bool AreEqual(object source, object target);

	}
}
