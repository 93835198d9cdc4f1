using System.Collections.Generic;
using EvteNex.ClientInterface.Connection;

namespace EvteNex.ClientInterface.Client.Session.Proxy
{
	/// <summary>
	/// Implements an Null HttpProxyAuthenticationChallengeHandler.
	/// </summary>
	/// <seealso cref="IHttpProxyAuthenticationChallengeHandler" />
	internal sealed class NullHttpProxyAuthenticationChallengeHandler
		: IHttpProxyAuthenticationChallengeHandler
	{
		/// <summary>
		/// An instance of the <see cref="NullHttpProxyAuthenticationChallengeHandler"/>
		/// </summary>
		public static readonly IHttpProxyAuthenticationChallengeHandler INSTANCE = new NullHttpProxyAuthenticationChallengeHandler();
		
		/// <summary>
		/// Prevents a default instance of the <see cref="NullHttpProxyAuthenticationChallengeHandler"/> class from being created.
		/// </summary>
		NullHttpProxyAuthenticationChallengeHandler()
		{
		}

		/// <summary>
		/// Any proxy challenge is rejected, because no credentials are configured.
		/// </summary>
		IDictionary<string, string> IHttpProxyAuthenticationChallengeHandler.GetResponse( IDictionary<string, string> challenge )
		{
			throw new ProxyAuthenticationException( "No authentication provided." );
		}

		int IHttpProxyAuthenticationChallengeHandler.MaximumConversations => 2;
	}
}
