using System;

namespace EvteNex.ClientInterface.Client.Types
{
	/// <summary>
	/// A collection of constants for message elements sent by the server.
	/// </summary>
	[Obsolete("Since 6.0. These constants are only used by the deprecated Record topic. " +
		"This class will be removed in a future version of the product.")]
	public static class Constants
	{
		/// <summary>
		/// Defines the record delimiter byte.
		/// Can be concatenated with the message or field delimiters to arrive at
		/// the Record MV or Field MV delimiters.
		/// </summary>
		public const byte RECORD_DELIMITER = 0x01;

		/// <summary>
		/// Defines the record delimiter byte for characters.
		/// Can be concatenated with the message or field delimiters to arrive at
		/// the Record MV or Field MV delimiters.
		/// </summary>
		public const char RECORD_DELIMITER_CHAR = (char)RECORD_DELIMITER;

		/// <summary>
		/// Defines the field delimiter byte.
		/// Can be concatenated with the message or field delimiters to arrive at
		/// the Record MV or Field MV delimiters.
		/// </summary>
		public const byte FIELD_DELIMITER = 0x02;

		/// <summary>
		/// Defines the field delimiter byte for characters.
		/// Can be concatenated with the message or field delimiters to arrive at
		/// the Record MV or Field MV delimiters.
		/// </summary>
		public const char FIELD_DELIMITER_CHAR = (char)FIELD_DELIMITER;

		/// <summary>
		/// Defines the empty field delimiter byte.
		/// </summary>
		public const byte EMPTY_FIELD = 0x03;

		/// <summary>
		/// Defines the empty field delimiter byte.
		/// </summary>
		public const char EMPTY_FIELD_CHAR = (char)EMPTY_FIELD;

		/// <summary>
		/// Defines the multi-value record delimiter.
		/// </summary>
		public const byte RECORD_MU = 0x04;

		/// <summary>
		/// Defines the multi-value field delimiter.
		/// </summary>
		public const byte FIELD_MU = 0x05;

		/// <summary>
		/// Defines the delimiter between items in a list element.
		/// </summary>
		public const byte LIST_DELIMITER = 0x06;

		/// <summary>
		/// Defines the delimiter between items in a list element for characters.
		/// </summary>
		public const char LIST_DELIMITER_CHAR = (char)LIST_DELIMITER;

		/// <summary>
		/// Defines the record delimiter as a string for concatenation.
		/// </summary>
		public static readonly string RECORD_DELIMITER_STRING = Convert.ToString(RECORD_DELIMITER_CHAR);

		/// <summary>
		/// Defines the field delimiter as a string for concatenation.
		/// </summary>
		public static readonly string FIELD_DELIMITER_STRING = Convert.ToString(FIELD_DELIMITER_CHAR);

		/// <summary>
		/// Defines the empty field as a string for concatenation.
		/// </summary>
		public static readonly string EMPTY_FIELD_STRING = Convert.ToString(EMPTY_FIELD_CHAR);

		/// <summary>
		/// Defines the list delimiter as a string for concatenation.
		/// </summary>
		public static readonly string LIST_DELIMITER_STRING = Convert.ToString(LIST_DELIMITER_CHAR);
	}
}
