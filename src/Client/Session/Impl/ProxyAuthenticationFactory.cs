using EvteNex.ClientInterface.Client.Session.Proxy;

namespace EvteNex.ClientInterface.Client.Session.Impl
{
	/// <summary>
	/// Factory for generating various forms of <see cref="IHttpProxyAuthentication"/> objects.
	/// </summary>
	/// <seealso cref="IProxyAuthenticationFactory" />
	internal class ProxyAuthenticationFactory
		: IProxyAuthenticationFactory
	{
		/// <inheritdoc />
		public IHttpProxyAuthentication Basic( string username, string password)
		{
			// A new object is created on each call, but two with the same credentials compare as
			// equal.
			return new BasicProxyAuthentication( username, password );
		}
	}
}
