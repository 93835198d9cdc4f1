/*
 * Opens a tunnelled socket to a server through an HTTP proxy, handing the CONNECT exchange to an
 * HttpProxyNegotiator built once from the proxy address and challenge handler.
 */
using NLog;
using EvteNex.DiffusionCore.Connection;
using EvteNex.DiffusionCore.Exceptions;
using System.Net.Sockets;

namespace EvteNex.ClientInterface.Client.Session.Proxy
{
    /// <summary>
    /// Provides a HTTP/1.1 proxy connection for V4 connections.
    /// </summary>
    internal class HttpProxyHandler
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        private readonly string proxyHost;
        private readonly int proxyPort;
        private readonly HttpProxyNegotiator negotiator;

        public HttpProxyHandler(string proxyHost, int proxyPort, IHttpProxyAuthenticationChallengeHandler challengeHandler)
        {
            this.proxyHost = proxyHost;
            this.proxyPort = proxyPort;
            negotiator = new HttpProxyNegotiator(proxyHost, proxyPort, challengeHandler);
        }

        /// <summary>
        /// Establish a tunnel for this connection through the proxy.
        /// </summary>
        /// <returns>Socket to proxy.</returns>
        public Socket EstablishTunnel(ServerDetails serverDetails)
        {
            try
            {
                // The returned socket is connected to the proxy and already past its 200 reply,
                // ready to carry the session's traffic.
                return negotiator.SendConnectRequest(serverDetails);
            }
            catch (System.IO.IOException e)
            {
                // Only IOException is caught: it is logged with the target server's host and port,
                // then rethrown as DiffusionAPIException with the original as inner exception,
                // while other exceptions propagate unchanged.
                LOG.Warn("Unable to establish a tunnel through the proxy at {0}:{1}.", serverDetails.Url.Host, serverDetails.Url.Port);
                throw new DiffusionAPIException("Unable to establish tunnel through proxy", e);
            }
        }
    }
}
