namespace EvteNex.ClientInterface.Client.Session.Proxy
{
	/// <summary>
	/// Implements a Null Http Proxy Authentication.
	/// </summary>
	/// <seealso cref="IHttpProxyAuthentication" />
	internal sealed class NullHttpProxyAuthentication
		: IHttpProxyAuthentication
	{
		/// <summary>
		/// An instance of the <see cref="NullHttpProxyAuthentication"/>
		/// </summary>
		public static readonly IHttpProxyAuthentication INSTANCE = new NullHttpProxyAuthentication();

		/// <summary>
		/// Prevents a default instance of the <see cref="NullHttpProxyAuthentication"/> class from being created.
		/// </summary>
		NullHttpProxyAuthentication()
		{
		}

		/// <inheritdoc />
		IHttpProxyAuthenticationChallengeHandler IHttpProxyAuthentication.CreateHandler(
			ISessionAttributes connectionDetails )
		{
			// Every call returns the same shared handler.
			return NullHttpProxyAuthenticationChallengeHandler.INSTANCE;
		}
	}
}
