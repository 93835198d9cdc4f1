using System;

namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>An exception possibly returned by a non-blocking session operation when the session closes.</summary>
	public class SessionClosedException : SessionException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:EvteNex.ClientInterface.Client.Session.SessionClosedException"/> class.
		/// </summary>
		public SessionClosedException()
			: this("The session is closed. No further operations are possible.")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:EvteNex.ClientInterface.Client.Session.SessionClosedException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public SessionClosedException(String message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:EvteNex.ClientInterface.Client.Session.SessionClosedException"/> class.
		/// </summary>
		/// <param name="inner">The inner.</param>
		public SessionClosedException(Exception inner)
			: this("The session is closed. No further operations are possible.", inner)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:EvteNex.ClientInterface.Client.Session.SessionClosedException"/> class.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="inner">The inner.</param>
		public SessionClosedException(String description, Exception inner)
			: base(description, inner)
		{
		}
	}
}
