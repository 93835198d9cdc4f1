/*
 * Connects a socket through the given socket factory and wraps it in a NetworkConnection sized by
 * the configured input and output buffer sizes. The network stream owns the socket. If
 * cancellation is seen after connecting, or building the connection fails, the stream is disposed,
 * which also closes the socket.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Extensions;
using EvteNex.DiffusionCore.ExtensionMethods;

namespace EvteNex.ClientInterface.Connection.Network
{
#pragma warning disable CA1815 // Override equals and operator equals on value types
#pragma warning disable CA1066 // Implement IEquatable when overriding Object.Equals

  internal sealed class BasicNetworkConnectionFactory : INetworkConnectionFactory
  {
    public async Task<INetworkConnection> ConnectAsync(
      ISocketFactory socketFactory,
      ConnectionAttributes connectionAttributes,
      CancellationToken cancellationToken)
    {
      // Read and write timeouts both take ConnectionTimeout.
      var networkStream = new NetworkStream(
        await socketFactory.CreateAndConnectAsync(connectionAttributes, cancellationToken)
          .ConfigureAwait(false), ownsSocket: true)
      {
        WriteTimeout = connectionAttributes.ConnectionTimeout,
        ReadTimeout = connectionAttributes.ConnectionTimeout
      };
      try
      {
        // This check runs after the connect completes, so a cancellation that arrives during the
        // connect still disposes the new socket.
        cancellationToken.ThrowIfCancellationRequested();
        return new NetworkConnection(
          networkStream, connectionAttributes.InputBufferSize, connectionAttributes.OutputBufferSize);
      }
      catch (Exception ex) when (!ex.IsFatal())
      {
        networkStream.SafeDispose();
        throw;
      }
    }
  }
}
