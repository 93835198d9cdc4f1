using System;

namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>
	/// The transient version of <see cref="SessionEstablishmentException"/> is raised when there could be
	/// transient problems establishing the session. 
	/// </summary>
	public class SessionEstablishmentTransientException
		: SessionEstablishmentException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SessionEstablishmentTransientException"/> class.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		public SessionEstablishmentTransientException( string message )
			: base( message )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SessionEstablishmentTransientException" /> class.
		/// </summary>
		/// <param name="inner">
		/// The inner exception.
		/// </param>
		public SessionEstablishmentTransientException(Exception inner) : base(inner)
		{
		}
	}
}
