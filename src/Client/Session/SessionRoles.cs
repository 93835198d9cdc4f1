using System.Text;
using System.Globalization;

namespace EvteNex.ClientInterface.Client.Session
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using EvteNex.ClientInterface.Extensions;

	/// <summary>
	/// A class implementing some utility functions that operate on role strings.
	/// </summary>
	static class SessionRoles
	{
		/// <summary>
		/// Convert a collection of roles to a roles string.
		/// </summary>
		/// <param name="roles"> the sequence of roles to encode. </param>
		/// <returns> a sequence of strings representing the role set. </returns>
		public static string RolesToString( IReadOnlyCollection<string> roles )
		{
			if ( roles == null )
			{
				throw new ArgumentNullException( nameof( roles ) );
			}
			if ( roles.Count == 0 )
			{
				return string.Empty;
			}
			// Sorting before Distinct makes the output independent of input order, so b, a, b
			// becomes "a","b".
			return string.Join(
				",",
				roles
					.OrderBy( x => x )
					.Distinct()
					.Select( x => "\"" + x.Escape().ToString() + "\"" ) );
		}

		/// <summary>
		/// Convert a serialised set of roles to a collection
		/// of role names.
		/// </summary>
		/// <param name="value"> the serialised set to convert. </param>
		/// <returns> the role collection. </returns>
		public static IReadOnlyCollection<string>
			StringToRoles( string value )
		{
			if ( value == null )
			{
				throw new ArgumentNullException(
					nameof( value ) );
			}

			// The HashSet drops repeated names, and an empty string parses to an empty set.
			var roles = new HashSet<string>();
			if ( value.Length == 0 )
			{
				return roles;
			}

			// False while a quoted name is expected next, true while a comma is expected.
			var hasRoleName = false;
			var index = 0;

			void SkipWhitespace()
			{
				for ( var n = index; n < value.Length; n++ )
				{
					if ( !char.IsWhiteSpace( value, n ) )
					{
						index = n;
						return;
					}
				}
				index = value.Length;
			}

			// Counts the characters from index up to the closing quote, which is a quote preceded
			// by an even number of backslashes. For a\"b" it returns 4, because the first quote
			// follows one backslash; for a\\" it returns 3. It throws if no closing quote is
			// found.
			int GetStringLength()
			{
				var nbr_of_backslashes = 0;

				for ( var n = index; n < value.Length; n++ )
				{
					switch ( value[n] )
					{
						case '\"':
							// A quote straight after the opening quote is an empty name, and empty
							// names are not added to the set.
							if ( n == index )
							{
								return 0; // Empty role
							}
							if ( nbr_of_backslashes % 2 == 0 )
							{
								return n - index;
							}
							nbr_of_backslashes = 0;
							break;

						case '\\':
							nbr_of_backslashes++;
							break;

						default:
							nbr_of_backslashes = 0;
							break;
					}
				}
				throw new ArgumentException(
					"Invalid escaped string." );
			}

			do
			{
				SkipWhitespace();
				if ( index >= value.Length )
				{
					return roles; // End of string
				}
				var ch = value[index];
				if ( hasRoleName )
				{
					if ( ch != ',' )
					{
						throw new ArgumentException(
							"Invalid escaped string." );
					}
					++index;
					hasRoleName = false;
				}
				else
				{
					if ( ch != '\"' )
					{
						throw new ArgumentException(
							"Invalid escaped string." );
					}

					++index;
					if ( index >= value.Length )
					{
						// An opening quote as the last character ends parsing without an error and
						// keeps the names already read.
						return roles; // Invalid string?
					}

					var length = GetStringLength();
					if ( length != 0 )
					{
						roles.Add( UnescapeSubstring(
							value,
							index,
							length ) );
					}

					index += ( length + 1 );
					hasRoleName = true;
				}
			}
			while ( index < value.Length );

			return roles;
		}

		/// <summary>
		/// Plain characters are counted in runLength and copied with one Append when an escape or
		/// the end is reached. For ab\nc it appends ab, then a newline, then c.
		/// </summary>
		static string UnescapeSubstring(
			string value,
			int offset,
			int length )
		{
			var end = offset + length;
			var cursor = offset;
			var runLength = 0;
			var builder = new StringBuilder( length );

			do
			{
				var ch = value[cursor];

				if ( ch == '\\' )
				{
					if ( runLength > 0 )
					{
						builder.Append(
							value,
							cursor - runLength,
							runLength );
						runLength = 0;
					}

					++cursor;
					// A backslash as the last character is kept as written, because a runLength of
					// 1 makes the final Append copy it.
					if ( cursor >= end )
					{
						runLength = 1;
						break;
					}

					switch ( ch = value[cursor] )
					{
						case '\"':
						case '\\':
						case '/':
							builder.Append( ch );
							break;

						case 'b':
							builder.Append( '\b' );
							break;

						case 'f':
							builder.Append( '\f' );
							break;

						case 'n':
							builder.Append( '\n' );
							break;

						case 'r':
							builder.Append( '\r' );
							break;

						case 't':
							builder.Append( '\t' );
							break;

						case 'u':
						case 'U':
							string unic_result;
							cursor +=
								UnescapeUnicode(
										value,
										cursor,
										out unic_result )
									- 1;
							builder.Append( unic_result );
							break;

						// An unknown escape keeps the character and drops the backslash, so \x
						// becomes x.
						default:
							builder.Append( ch );
							break;
					}
				}
				else
				{
					++runLength;
				}
				++cursor;
			}
			while ( cursor < end );

			if ( runLength > 0 )
			{
				builder.Append(
					value,
					cursor - runLength,
					runLength );
			}
			return builder.ToString();
		}

		static int UnescapeUnicode(
			string value,
			int offset,
			out string result )
		{
			// The width is the number of hex digits after u (4) or U (8); 0 marks any other
			// character.
			int GetUnicodeWidth( int j )
			{
				switch ( value[j] )
				{
					case 'U': return 8;
					case 'u': return 4;
				}
				return 0;
			}
			var j = 1;
			// Get leading unicode character.
			var width = GetUnicodeWidth( offset );
			var code =
				uint.Parse(
					value.Substring( offset + j, width ),
					NumberStyles.HexNumber,
					CultureInfo.InvariantCulture );
			j += width;

			// If a high surrogate then attempt to parse low surrogate.
			if ( code >= 0xD800 && code <= 0xDBFF )
			{
				if ( value[offset + j] != '\\' )
				{
					throw new ArgumentException(
						"Invalid surrogate pair." );
				}

				++j;
				width = GetUnicodeWidth( offset + j );
				if ( width == 0 )
				{
					throw new ArgumentException(
						"Invalid surrogate pair." );
				}

				++j;
				var code2 =
					uint.Parse(
						value.Substring( offset + j, width ),
						NumberStyles.HexNumber,
						CultureInfo.InvariantCulture );
				j += width;

				if ( code2 >= 0xDC00 && code2 <= 0xDFFF )
				{
					result = string.Format(
						"{0}{1}",
						(char) code,
						(char) code2 );
					return j;
				}

				throw new ArgumentException(
					"Invalid surrogate pair." );
			}

			// Other code points are converted directly, so an 8-digit \U escape above 0xFFFF
			// yields a surrogate pair. ConvertFromUtf32 throws for a lone low surrogate or for a
			// value above 0x10FFFF.
			result = char.ConvertFromUtf32( (int) code );
			return j;
		}
	}
}
