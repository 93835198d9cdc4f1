/*
 * Opens a TCP connection to an HTTP proxy and tunnels to the real destination with a CONNECT
 * request, retrying when the proxy asks for authentication. Each attempt connects a fresh socket
 * to the proxy's host and port, writes the CONNECT headers and reads the proxy's reply. A 200
 * status ends the loop and the socket is returned. A 401 or 407 closes the socket and adds the
 * authentication handler's headers for the next attempt. Any other status fails. Attempts are
 * capped by the handler's MaximumConversations.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Connection.Protocol.WebSocket;
using EvteNex.ClientInterface.Extensions;
using EvteNex.DiffusionCore.ExtensionMethods;
using NLog;

namespace EvteNex.ClientInterface.Connection.Network
{
    /// <summary>
    /// A <see cref="ISocketFactory"/> for establishing a network connection to a Diffusion server that is accessible via
    /// a Http proxy.
    /// </summary>
    internal sealed class HttpProxySocketFactory : ISocketFactory
    {
        private const string CONNECTION_ERROR_MESSAGE =
            "Unable to connect with HTTP proxy after {0} tries.";
        private const string MAXIMUM_CONVERSATIONS_ERROR_MESSAGE =
            "MaximumConversations is less than 1.";
        private const string CONNECTION_ATTEMPT_LOG_MESSAGE =
            "HTTP Proxy connection attempt #{0}";
        private const string SUCCESS_CONNECTION_LOG_MESSAGE =
            "HTTP Proxy connection established.";
        private const string FAILED_CONNECTION_LOG_MESSAGE =
            "HTTP Proxy connection failed: {0}.";

        /// <summary>
        /// Only the start of the status line is checked, so any reason phrase after 200 is accepted
        /// for both HTTP/1.0 and HTTP/1.1.
        /// </summary>
        private static readonly Regex PROXY_OK_RESPONSE = new Regex(
            "^HTTP/1.1 200|^HTTP/1.0 200");

        /// <summary>
        /// Matches 401 and 407 status lines; both lead to another attempt with authentication
        /// headers rather than an immediate failure.
        /// </summary>
        private static readonly Regex PROXY_AUTH_RESPONSE = new Regex(
            "^HTTP/1.1 40(1|7)|^HTTP/1.0 40(1|7)");

        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Underlying socket factory.
        /// </summary>
        private readonly TcpSocketFactory socketFactory;

        /// <summary>
        /// Initializes an instance of <see cref="HttpProxySocketFactory"/>.
        /// </summary>
        /// <param name="socketFactory">The socket factory.</param>
        public HttpProxySocketFactory(TcpSocketFactory socketFactory)
        {
            this.socketFactory = socketFactory;
        }

        /// <inheritdoc/>
        public async Task<Socket> CreateAndConnectAsync(
            ConnectionAttributes connectionAttributes,
            CancellationToken cancellationToken)
        {
            // Create the HTTP Proxy CONNECT HTTP request
            var headers = HttpHeaders.CreateConnectHeader(connectionAttributes.Destination)
                .Add("User-Agent", "Diffusion")
                .Add("Content-Length", "0")
                .Add("Proxy-Connection", "Keep-Alive")
                .Add("Pragma", "no-cache");

            // Modify connectionAttributes to set Destination field with http proxy server.
            ConnectionAttributes httpAttributes = connectionAttributes.SetDestination(
                new Uri($"http://{connectionAttributes.HttpProxy.Host}:{connectionAttributes.HttpProxy.Port}"));

            // Each proxy conversation uses its own connection, so this bounds both the sockets
            // opened and the authentication rounds; for example, 2 allows one 407 reply followed
            // by one more try.
            int maxAttempts = connectionAttributes.HttpProxy.AuthenticationHandler.MaximumConversations;
            if (maxAttempts < 1)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(connectionAttributes), MAXIMUM_CONVERSATIONS_ERROR_MESSAGE);
            }
            // Stays null after the loop only when every attempt ended with an authentication
            // reply, which is how the two exits after the loop are told apart.
            Socket socket = null;
            for (int attempt = 0; attempt < maxAttempts; ++attempt)
            {
                LOG.Debug(
                    CultureInfo.InvariantCulture,
                    CONNECTION_ATTEMPT_LOG_MESSAGE,
                    attempt + 1);
                cancellationToken.ThrowIfCancellationRequested();
                socket = await socketFactory.CreateAndConnectAsync(httpAttributes, cancellationToken)
                    .ConfigureAwait(false);
                try
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Try to cancel blocked IO by disposing the socket when cancellation is requested
                    using (
                        cancellationToken.Register(() => socket.SafeDispose())
                        )
                    using (var networkStream
                        = new NetworkStream(socket, false))
                    using (var buffered =
                        new BufferedStream(networkStream, connectionAttributes.OutputBufferSize))
                    {
                        // The CONNECT request goes through the buffered wrapper and must be
                        // flushed before reading, otherwise it could sit in the buffer while the
                        // read waits for a reply.
                        headers.WriteToStream(buffered);
                        buffered.Flush();
                        cancellationToken.ThrowIfCancellationRequested();
                        HttpHeaders response = HttpHeaders.FromStream(networkStream);
                        if (PROXY_OK_RESPONSE.IsMatch(response.InitialHeader))
                        {
                            // The cancellation registration may already have disposed the socket
                            // after the reply arrived; checking again avoids returning a closed
                            // socket.
                            cancellationToken.ThrowIfCancellationRequested();
                            break;
                        }
                        if (PROXY_AUTH_RESPONSE.IsMatch(response.InitialHeader))
                        {
                            // A fresh socket is opened on the next attempt, so this one is closed
                            // here. The handler's headers are added to the same headers object, so
                            // later attempts send them with the CONNECT request.
                            socket.Close();
                            socket = null;
                            foreach (var pair in
                                connectionAttributes.HttpProxy.AuthenticationHandler.GetResponse(
                                    response.ToDictionary()))
                            {
                                headers.Add(pair.Key, pair.Value);
                            }
                            continue;
                        }

                        // Any status other than 200, 401 or 407 lands here; the catch below
                        // disposes the socket and rethrows this exception.
                        throw new ProxyAuthenticationException(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                CONNECTION_ERROR_MESSAGE,
                                attempt + 1));
                    }
                }
                catch (Exception e) when (!e.IsFatal())
                {
                    socket.SafeDispose();
                    // When the failure came from the registration disposing the socket, an
                    // OperationCanceledException replaces the resulting IO error.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                    LOG.Error(e, CultureInfo.InvariantCulture, FAILED_CONNECTION_LOG_MESSAGE, e.Message);
                    throw;
                }
            }
            if (socket != null)
            {
                LOG.Debug(SUCCESS_CONNECTION_LOG_MESSAGE);
                return socket;
            }
            // Reached when the last attempt also got 401 or 407; for example, two 407 replies with
            // MaximumConversations of 2 give the message for 2 tries.
            throw new ProxyAuthenticationException(
                string.Format(
                    CultureInfo.InvariantCulture,
                    CONNECTION_ERROR_MESSAGE,
                    maxAttempts));
        }
    }
}
