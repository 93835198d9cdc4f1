namespace EvteNex.ClientInterface.Client.Session.Proxy
{
    /// <summary>
    /// Creates an object to handle HTTP proxy authentication challenges from an authenticating
    /// proxy.
    /// </summary>
    public interface IHttpProxyAuthentication
    {
        /// <summary>
        /// Create an object to handle HTTP proxy authentication challenges from an authenticating
        /// proxy.
        /// </summary>
        /// <param name="sessionAttributes">The session attributes.</param>
        /// <returns>An object for performing a proxy authentication conversation.</returns>
        IHttpProxyAuthenticationChallengeHandler
            CreateHandler(ISessionAttributes sessionAttributes);
    }
}
