using System;

namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>
	/// The establishment of a session has failed.
	/// </summary>
	public class SessionEstablishmentException : SessionClosedException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SessionEstablishmentException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public SessionEstablishmentException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SessionEstablishmentException"/> class.
		/// </summary>
		/// <param name="inner">The exception that is the cause of the current exception.</param>
		public SessionEstablishmentException(Exception inner)
			: this("The session failed to be established. No further operations are possible.", inner)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SessionEstablishmentException"/> class.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="inner">The exception that is the cause of the current exception.</param>
		public SessionEstablishmentException(string description, Exception inner)
			: base(description, inner)
		{
		}
	}
}
