using System;

namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>An exception possibly returned by a non-blocking session operation when a violation of a security constraint occurs.</summary>
	public class SessionSecurityException : SessionException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:EvteNex.ClientInterface.Client.Session.SessionSecurityException"/> class.
		/// </summary>
		public SessionSecurityException()
			: base("The session operation failed due to a violated security constraint.")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:EvteNex.ClientInterface.Client.Session.SessionSecurityException" /> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public SessionSecurityException(String message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:EvteNex.ClientInterface.Client.Session.SessionSecurityException"/> class.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="inner">The inner.</param>
		public SessionSecurityException(String description, Exception inner)
			: base(description, inner)
		{
		}
	}
}
