using System;

namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>An exception possibly returned by a non-blocking session operation when the session fails.</summary>
	public class SessionException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:EvteNex.ClientInterface.Client.Session.SessionException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public SessionException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:EvteNex.ClientInterface.Client.Session.SessionException"/> class.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="innerException">The inner exception.</param>
		public SessionException(String description, Exception innerException)
			: base(description, innerException)
		{
		}
	}
}
