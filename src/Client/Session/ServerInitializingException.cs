namespace EvteNex.ClientInterface.Client.Session
{
	/// <summary>
	/// SessionEstablishment Exception caused by the server being stopped or restarted.
	/// </summary>
	/// <seealso cref="System.IO.IOException" />
	public class ServerInitializingException : SessionEstablishmentTransientException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerInitializingException"/> class.
		/// </summary>
		/// <param name="message"> The message. </param>
		public ServerInitializingException( string message )
			: base( message )
		{
		}
	}
}
