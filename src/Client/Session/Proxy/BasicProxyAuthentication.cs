namespace EvteNex.ClientInterface.Client.Session.Proxy
{
	using System;

	/// <summary>
	/// The <see cref="BasicProxyAuthentication"/> class holds username and password
	/// for proxy authentication.
	/// </summary>
	/// <seealso cref="IHttpProxyAuthentication" />
	internal sealed class BasicProxyAuthentication
		: IHttpProxyAuthentication
	{
		/// <summary>
		/// One handler is created per instance and returned for every session, whatever the session
		/// attributes.
		/// </summary>
		private readonly IHttpProxyAuthenticationChallengeHandler challengeHandler;

		/// <summary>
		/// Initializes a new instance of the <see cref="BasicProxyAuthentication"/> class.
		/// </summary>
		/// <param name="username">
		/// The username.
		/// </param>
		/// <param name="password">
		/// The password.
		/// </param>
		public BasicProxyAuthentication(
			string username,
			string password )
		{
			this.challengeHandler = new HttpBasicChallengeHandler( username, password );
		}

		/// <inheritdoc />
		public IHttpProxyAuthenticationChallengeHandler CreateHandler(
			ISessionAttributes sessionAttributes )
		{
			return this.challengeHandler;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return this.challengeHandler.GetHashCode();
		}

		/// <inheritdoc />
		public override bool Equals( object obj )
		{
			if ( obj == this )
			{
				return true;
			}

			// The exact type is compared, so instances of derived types never count as equal.
			if ( ( obj == null )
				 || ( obj.GetType() != typeof( BasicProxyAuthentication ) ) )
			{
				return false;
			}
			var handlerFactory = (BasicProxyAuthentication) obj;
			// Equality depends on the stored username and password.
			return this.challengeHandler.Equals( handlerFactory.challengeHandler );
		}
	}
}
