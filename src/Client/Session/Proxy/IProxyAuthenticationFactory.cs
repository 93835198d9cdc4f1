namespace EvteNex.ClientInterface.Client.Session.Proxy
{
    /// <summary>
    /// A factory for creating instances of authentication for HTTP and HTTPS proxy
    /// authentication.
    /// </summary>
    public interface IProxyAuthenticationFactory
    {
        /// <summary>
        /// Create Basic authentication.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <returns>Basic proxy authentication.</returns>
        IHttpProxyAuthentication Basic(string username, string password);
    }
}
