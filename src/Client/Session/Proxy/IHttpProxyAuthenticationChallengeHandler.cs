using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Session.Proxy
{
    /// <summary>
    /// Handle a proxy authentication challenge.
    /// </summary>
    public interface IHttpProxyAuthenticationChallengeHandler
    {
        /// <summary>
        /// Computes the response to the given challenge.
        /// </summary>
        /// <param name="challenge">The challenge from the authenticating proxy.</param>
        /// <returns>The response.</returns>
        IDictionary<string, string> GetResponse(IDictionary<string, string> challenge);

        /// <summary>
        /// The number of client-proxy conversations required to complete the authentication.
        /// For example where client authentication must be initiated by the server this will be
        /// two.
        /// </summary>
        int MaximumConversations { get; }
    }
}
