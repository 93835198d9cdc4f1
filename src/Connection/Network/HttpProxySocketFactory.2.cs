/*
 * Opens a TCP connection to the configured HTTP proxy and sends a CONNECT request asking it to
 * tunnel to the real destination, then returns the socket once the proxy answers 200. A 401 or 407
 * answer closes that socket and passes the proxy's response headers to the authentication handler.
 * The handler's headers are merged into the same request, and the exchange repeats on a new
 * socket, up to MaximumConversations attempts. Any other answer or error is logged and rethrown,
 * and cancellation disposes the socket in use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using EvteNex.ClientInterface.Connection.Protocol.WebSocket;
using EvteNex.ClientInterface.Extensions;
using EvteNex.DiffusionCore.ExtensionMethods;

namespace EvteNex.ClientInterface.Connection.Network
{
#pragma warning disable CA1815 // Override equals and operator equals on value types
#pragma warning disable CA1066 // Implement IEquatable when overriding Object.Equals

  internal sealed class HttpProxySocketFactory : ISocketFactory
  {
    private static readonly Regex PROXY_OK_RESPONSE =
      new Regex(@"^HTTP/1.1 200|^HTTP/1.0 200");

    private static readonly Regex PROXY_AUTH_RESPONSE =
      new Regex(@"^HTTP/1.1 40(1|7)|^HTTP/1.0 40(1|7)");

    private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

    private const string CONNECTION_ERROR_MESSAGE =
      "Unable to connect with HTTP proxy after {0} tries.";

    private const string MAXIMUM_CONVERSATIONS_ERROR_MESSAGE =
      "MaximumConversations is less than 1.";

    private const string CONNECTION_ATTEMPT_LOG_MESSAGE = "HTTP Proxy connection attempt #{0}";

    private const string SUCCESS_CONNECTION_LOG_MESSAGE = "HTTP Proxy connection established.";

    private const string FAILED_CONNECTION_LOG_MESSAGE = "HTTP Proxy connection failed: {0}.";

    private readonly TcpSocketFactory socketFactory;

    public HttpProxySocketFactory(TcpSocketFactory socketFactory) => this.socketFactory = socketFactory;

    public async Task<Socket> CreateAndConnectAsync(
      ConnectionAttributes connectionAttributes,
      CancellationToken cancellationToken)
    {
      // These headers are built once before the loop, so headers added from one authentication
      // response are also sent on every later attempt.
      HttpHeaders httpHeaders =
        HttpHeaders.CreateConnectHeader(connectionAttributes.Destination).Add(
            "User-Agent",
            "Diffusion")
          .Add("Content-Length", "0")
          .Add("Proxy-Connection", "Keep-Alive")
          .Add("Pragma", "no-cache");
      // Only the TCP target changes, to the proxy's host and port; the CONNECT line keeps the
      // original destination.
      ConnectionAttributes proxyConnectionAttributes =
        connectionAttributes.SetDestination(
          new Uri(string.Format(
            "http://{0}:{1}",
            connectionAttributes.HttpProxy.Host,
            connectionAttributes.HttpProxy.Port)));
      int maxConversations = connectionAttributes.HttpProxy.AuthenticationHandler
        .MaximumConversations;
      // With fewer than one conversation the loop would never run.
      if (maxConversations < 1) throw new ArgumentOutOfRangeException(nameof(connectionAttributes), MAXIMUM_CONVERSATIONS_ERROR_MESSAGE);
      Socket socket = null;
      for (var count = 0; count < maxConversations; ++count)
      {
        LOG.Debug(CultureInfo.InvariantCulture, CONNECTION_ATTEMPT_LOG_MESSAGE, count + 1);
        cancellationToken.ThrowIfCancellationRequested();
        socket = await socketFactory.CreateAndConnectAsync(proxyConnectionAttributes, cancellationToken)
          .ConfigureAwait(false);
        try
        {
          cancellationToken.ThrowIfCancellationRequested();
          using CancellationTokenRegistration tokenRegistration =
            cancellationToken.Register(() => socket.SafeDispose());
          // The stream does not own the socket, so disposing the streams at the end of each
          // iteration leaves a successful socket open to return.
          using var networkStream = new NetworkStream(socket, ownsSocket: false);
          using var bufferedStream =
            new BufferedStream(networkStream, connectionAttributes.OutputBufferSize);
          httpHeaders.WriteToStream(bufferedStream);
          bufferedStream.Flush();
          cancellationToken.ThrowIfCancellationRequested();
          // The response is read from the unbuffered stream; the buffered stream is used only to
          // send the request in one flush.
          HttpHeaders fromStream = HttpHeaders.FromStream(networkStream);
          if (PROXY_OK_RESPONSE.IsMatch(fromStream.InitialHeader))
          {
            cancellationToken.ThrowIfCancellationRequested();
            break;
          }
          if (!PROXY_AUTH_RESPONSE.IsMatch(fromStream.InitialHeader))
            throw new ProxyAuthenticationException(
              string.Format(CultureInfo.InvariantCulture, CONNECTION_ERROR_MESSAGE, count + 1));
          // Setting socket to null means that if the last allowed attempt also gets a challenge,
          // the loop ends and the throw below runs. For example, with MaximumConversations 2 and
          // two 407 answers, the message reports 2 tries.
          socket.Close();
          socket = null;
          foreach (KeyValuePair<string, string> responseHeader in
            connectionAttributes.HttpProxy.AuthenticationHandler.GetResponse(fromStream
              .ToDictionary()))
            httpHeaders.Add(responseHeader.Key, responseHeader.Value);
        }
        catch (Exception ex) when (!ex.IsFatal())
        {
          socket.SafeDispose();
          // A cancelled attempt surfaces as OperationCanceledException instead of the original
          // error, and it is not logged.
          if (cancellationToken.IsCancellationRequested) cancellationToken.ThrowIfCancellationRequested();
          LOG.Error(
            ex,
            CultureInfo.InvariantCulture,
            FAILED_CONNECTION_LOG_MESSAGE,
            ex.Message);
          throw;
        }
      }
      // Only a 200 answer leaves socket non-null, through the break.
      if (socket != null)
      {
        LOG.Debug(SUCCESS_CONNECTION_LOG_MESSAGE);
        return socket;
      }
      throw new ProxyAuthenticationException(
        string.Format(CultureInfo.InvariantCulture, CONNECTION_ERROR_MESSAGE, maxConversations));
    }
  }
}
