/*
 * Answers an HTTP proxy's Basic authentication challenge with one Proxy-Authorization header built
 * from the stored username and password. Equality and hashing use both credentials, so
 * BasicProxyAuthentication objects that wrap the same pair compare equal.
 */
namespace EvteNex.ClientInterface.Client.Session.Proxy
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using EvteNex.ClientInterface.Utils;

	internal class HttpBasicChallengeHandler
		: IHttpProxyAuthenticationChallengeHandler
	{
		private readonly string username;
		private readonly string password;

		/// <summary>
		/// Latin-1 Encoding
		/// </summary>
		/// <remarks>
		/// RFC-1945 states that Basic Authentication key-pair text should be ISO-8859-1
		/// This is a single byte-encoding identical to Unicode between 0 and 255.
		/// </remarks>
		static readonly Encoding LATIN_1_ENCODING = Encoding.GetEncoding( "iso-8859-1" );

		public HttpBasicChallengeHandler(
			string username,
			string password )
		{
			this.username = username;
			this.password = password;
		}

		/// <inheritdoc />
		public IDictionary<string, string> GetResponse( IDictionary<string, string> challenge )
		{
			// The challenge is never read, so every call returns the same header.
			var auth =
				this.username
				+ ":"
				+ this.password;
			// Example: "ab" and "cd" join to "ab:cd", whose Latin-1 bytes Base64-encode to
			// "YWI6Y2Q=", so the header value is "Basic YWI6Y2Q=".
			var encodedString = Convert.ToBase64String( LATIN_1_ENCODING.GetBytes( auth ) );
			var headers = new Dictionary<string, string>();
			var usercreds = "Basic " + encodedString;
			headers.Add( "Proxy-Authorization", usercreds );
			return headers;
		}

		/// <inheritdoc />
		public int MaximumConversations => 2;

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return HashCode.Combine(
				this.username.GetHashCode(),
				HashCode.GetValueHashCode( this.password ) );
		}

		/// <inheritdoc />
		public override bool Equals( object obj )
		{
			if ( obj == this )
			{
				return true;
			}
			if ( !( obj is HttpBasicChallengeHandler ) )
			{
				return false;
			}
			var p = (HttpBasicChallengeHandler) obj;
			// Both strings are compared by ordinal value, the same two fields that GetHashCode
			// combines.
			return ( this.username == p.username )
				   && ( this.password == p.password );
		}
	}
}
