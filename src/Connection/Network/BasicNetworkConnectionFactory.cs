/*
 * Turns a socket connected by the given socket factory into a buffered network connection. The
 * NetworkStream takes over the socket and gets both its read and write timeouts from
 * ConnectionTimeout. It is then passed to NetworkConnection with the configured input and output
 * buffer sizes. If cancellation arrives after connecting, or construction fails, the stream and
 * its socket are disposed and the exception propagates.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Extensions;
using EvteNex.DiffusionCore.ExtensionMethods;
using IoSocketException = System.Net.Sockets.SocketException;

namespace EvteNex.ClientInterface.Connection.Network
{
    /// <inheritdoc/>
    internal sealed class BasicNetworkConnectionFactory : INetworkConnectionFactory
    {
        /// <inheritdoc/>
        public async Task<INetworkConnection> ConnectAsync(
            ISocketFactory socketFactory,
            ConnectionAttributes connectionAttributes,
            CancellationToken cancellationToken)
        {
            Socket socket =
                await socketFactory.CreateAndConnectAsync(
                    connectionAttributes, cancellationToken)
                    .ConfigureAwait(false);
            // Passing true makes the stream own the socket, so disposing ioStream in the catch
            // block also closes the socket.
            var ioStream = new NetworkStream(socket, true);
            ioStream.WriteTimeout = connectionAttributes.ConnectionTimeout;
            ioStream.ReadTimeout = connectionAttributes.ConnectionTimeout;
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                return new NetworkConnection(
                    ioStream,
                    connectionAttributes.InputBufferSize,
                    connectionAttributes.OutputBufferSize);
            }
            catch (Exception e) when (!e.IsFatal())
            {
                ioStream.SafeDispose();
                throw;
            }
        }
    }
}
