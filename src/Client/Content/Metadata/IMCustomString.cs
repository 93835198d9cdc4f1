using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{
	/// <summary>
	/// Defines the behavior of a custom string metadata builder. 
	/// <para>
	/// Metadata for a custom string field that can express
	/// extended behaviours that are outside the scope of those provided by a Java datatype
	/// and that equates to a RECORD topic datatype.
	/// </para>
	/// <para>
	/// Instances of this class can be obtained by calling
	/// {@link IMCustomStringBuilder#build()} method
	/// on a builder constructed by {@link Record.IMRecordBuilder}.
	/// </para>
	/// </summary>
	/// <seealso cref="IMString"/>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.", false)]
    public interface IMCustomString : IMString
	{
		/// <summary>
		/// The canonical name of the handler class that will be used by
		/// IMStructured#Parse(Object, int) to validate
		/// and convert a field value.
		/// </summary>
		string Handler { get; }
	}
}
