/*
 * Performs the HTTP CONNECT handshake with a proxy and returns the socket once the proxy answers
 * 200. Each attempt opens a fresh TCP connection, writes a CONNECT request and reads the reply
 * headers byte by byte. On a 401 or 407 reply the challenge handler turns the reply headers into
 * extra request headers and the attempt repeats, up to the handler's MaximumConversations. Any
 * other non-200 reply ends in ProxyAuthenticationException.
 */
using EvteNex.DiffusionCore.Connection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace EvteNex.ClientInterface.Client.Session.Proxy
{
    internal sealed class HttpProxyNegotiator
    {
        /// <summary>
        /// Only the status line at the start of the reply is matched, and both HTTP/1.0 and
        /// HTTP/1.1 are accepted.
        /// </summary>
        private static readonly Regex proxyOkResponse = new Regex(@"^HTTP/1.1 200|^HTTP/1.0 200");
        private static readonly Regex proxyAuthResponse = new Regex(@"^HTTP/1.1 40(1|7)|^HTTP/1.0 40(1|7)");

        private readonly string proxyHost;
        private readonly int proxyPort;
        private readonly IHttpProxyAuthenticationChallengeHandler challengeHandler;

        public HttpProxyNegotiator(string host, int port, IHttpProxyAuthenticationChallengeHandler handler)
        {
            proxyHost = host;
            proxyPort = port;
            challengeHandler = handler;
        }

        private Socket ConnectToProxy(ServerDetails serverDetails)
        {
            var socketEndpoint = new DnsEndPoint(proxyHost, proxyPort);

            // Creates a blocking IPv4 TCP socket whose timeouts and buffer sizes are taken from
            // the server details.
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
            {
                ReceiveTimeout = serverDetails.ConnectionTimeout,
                SendBufferSize = serverDetails.OutputBufferSize,
                ReceiveBufferSize = serverDetails.InputBufferSize,
                // Marshal large timeouts to sane values.
                SendTimeout = (int)Math.Max(Math.Min(int.MaxValue, serverDetails.WriteTimeout), int.MinValue),
                NoDelay = false,
                Blocking = true
            };

            // Turns TCP keep-alive off on this socket.
            socket.SetSocketOption(
                SocketOptionLevel.Socket,
                SocketOptionName.KeepAlive,
                0);

            socket.Connect(socketEndpoint);

            return socket;
        }

        private static string GetResponse(Stream input)
        {
            var sb = new StringBuilder();
            uint crlf_count = 0;

            // Stops at the blank line that ends the headers: each LF adds one, a CR leaves the
            // count alone and any other byte resets it, so a reply ending "\r\n\r\n" reaches 2 at
            // the second LF.
            while (crlf_count < 2)
            {
                // Reading one byte at a time leaves everything after the headers unread in the
                // socket, which then carries the tunnel.
                var i = input.ReadByte();
                if (i < 0)
                    throw new IOException("Unexpected EOF from Proxy");
                sb.Append((char)i);
                if (i == 0x0A)
                    crlf_count++;
                else if (i != 0x0D)
                    crlf_count = 0;
            }
            return sb.ToString();
        }

        private Stream GetStream(Socket socket)
        {
            // ownsSocket is false, so disposing this stream at the end of the using block leaves
            // the socket open for the caller.
            return new NetworkStream(socket, false);
        }

        private TextWriter GetWriter(Stream stream)
        {
            // AutoFlush sends the request as soon as it is written, before the reply is read.
            return new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true };
        }

        public Socket SendConnectRequest(ServerDetails serverDetails)
        {
            return SendConnectRequest(serverDetails, null, 1);
        }

        private Socket SendConnectRequest(ServerDetails serverDetails, IEnumerable<KeyValuePair<string, string>> headers, int depth)
        {
            string strRequest = BuildRequest(serverDetails.Url.Host, serverDetails.Url.Port, headers);

            Socket socket = ConnectToProxy(serverDetails);

            string response;
            using (Stream sockIn = GetStream(socket))
            {
                GetWriter(sockIn).Write(strRequest);
                response = GetResponse(sockIn);
                if (proxyOkResponse.IsMatch(response))
                {
                    return socket;
                }
            }
            // A rejected connection is discarded, and any retry connects again from scratch.
            socket.Dispose();

            // depth starts at 1, so with MaximumConversations of 3 at most three requests are
            // sent. The limit is checked before the reply status is examined.
            if (depth >= challengeHandler.MaximumConversations)
            {
                throw new ProxyAuthenticationException("Unable to authenticate with proxy.");
            }

            if (proxyAuthResponse.IsMatch(response))
            {
                // The handler is given the reply headers and returns the headers to add to the
                // next CONNECT request.
                var responseHeaders = challengeHandler.GetResponse(ParseHttpHeaders(response));
                return SendConnectRequest(serverDetails, responseHeaders, depth + 1);
            }

            throw new ProxyAuthenticationException("Proxy Authentication required and not found.");
        }

        private static string BuildRequest(string host, int port, IEnumerable<KeyValuePair<string, string>> headers)
        {
            var result = new StringBuilder(
                string.Format("CONNECT {0}:{1} HTTP/1.1\r\n" +
                              "User-Agent: Diffusion\r\n" +
                              "Host: {0}:{1}\r\n" +
                              "Content-Length: 0\r\n" +
                              "Proxy-Connection: Keep-Alive\r\n" +
                              "Pragma: no-cache\r\n",
                                host, port));

            // A null header list, as on the first attempt, adds nothing.
            foreach (KeyValuePair<string, string> pair in headers ?? Enumerable.Empty<KeyValuePair<string, string>>())
            {
                result.Append(pair.Key);
                result.Append(": ");
                result.Append(pair.Value);
                result.Append("\r\n");
            }

            //  End of HTTP request
            result.Append("\r\n");
            return result.ToString();
        }

        private static IDictionary<string, string> ParseHttpHeaders(string httpResponse)
        {
            // Keeps the lines that contain ": " and splits each at its first ": " into name and
            // value, so the status line is dropped. A name repeated in the reply makes
            // ToDictionary throw ArgumentException.
            return (from header in httpResponse.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                    where header.Contains(": ")
                    let parts = header.Split(new string[] { ": " }, 2, StringSplitOptions.None)
                    select parts).ToDictionary(parts => parts[0], parts => parts[1]);
        }
    }
}
