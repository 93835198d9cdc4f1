/*
 * Holds the host, port and challenge handler for an HTTP proxy, all fixed at construction;
 * ConnectionAttributes.SetHttpProxy attaches an instance, and no argument is checked.
 */
using EvteNex.ClientInterface.Client.Session.Proxy;

namespace EvteNex.ClientInterface.Connection
{
    sealed class HttpProxyAttributes
    {
        public string Host { get; }
        public int Port { get; }
        public IHttpProxyAuthenticationChallengeHandler AuthenticationHandler { get; }

        public HttpProxyAttributes(
            string host,
            int port,
            IHttpProxyAuthenticationChallengeHandler authenticationHandler)
        {
            Host = host;
            Port = port;
            AuthenticationHandler = authenticationHandler;
        }
    }
}
