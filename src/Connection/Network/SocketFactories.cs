namespace EvteNex.ClientInterface.Connection.Network
{
    using System;

    /// <summary>
    ///     A factory of default <see cref="ISocketFactory"/>s.
    /// </summary>
    internal static class SocketFactories
    {
        /// <summary>
        ///     The lazy instance of the TCP socket factory.
        /// </summary>
        private static readonly Lazy<TcpSocketFactory> TCP_SOCKET_FACTORY =
            new Lazy<TcpSocketFactory>(() => new TcpSocketFactory());

        /// <summary>
        ///     The lazy instance of the HTTP Proxy socket factory.
        /// </summary>
        private static readonly Lazy<HttpProxySocketFactory> HTTP_PROXY_SOCKET_FACTORY =
            new Lazy<HttpProxySocketFactory>(() => new HttpProxySocketFactory(TCP_SOCKET_FACTORY.Value));

        /// <summary>
        ///     Gets the TCP socket factory.
        /// </summary>
        public static ISocketFactory TcpSocket => TCP_SOCKET_FACTORY.Value;

        /// <summary>
        ///     Gets the HTTP Proxy socket factory.
        /// </summary>
        public static ISocketFactory HttpProxySocket => HTTP_PROXY_SOCKET_FACTORY.Value;

        /// <summary>
        ///     Select a socket factory from <see cref="ConnectionAttributes"/>.
        /// </summary>
        /// <param name="connectionAttributes">The attributes.</param>
        /// <returns>
        ///     The factory from the attributes inferring the type of connection.
        /// </returns>
        public static ISocketFactory FromAttributes(ConnectionAttributes connectionAttributes) =>
            connectionAttributes.HttpProxy != null
                ? HttpProxySocket
                : TcpSocket;
    }
}
