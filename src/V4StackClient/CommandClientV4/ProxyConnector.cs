/*
 * Adapts an HttpProxyHandler to IProxyConnector. The handshake is the handler's tunnel setup for
 * the given server details, and the socket it returns is passed straight back.
 */
using System.Net.Sockets;
using EvteNex.DiffusionCore.Connection;
using EvteNex.ClientInterface.Client.Session.Proxy;

namespace EvteNex.ClientInterface.V4StackClient.CommandClientV4
{
    class ProxyConnector : IProxyConnector
    {
        private readonly HttpProxyHandler proxyHandler;

        public ProxyConnector(HttpProxyHandler proxyHandler)
        {
            this.proxyHandler = proxyHandler;
        }

        public Socket DoHandshake(ServerDetails serverDetails)
        {
            return proxyHandler.EstablishTunnel(serverDetails);
        }
    }
}
