/*
 * Resolves the destination host through DNS and tries each returned address in order. For each one
 * it creates a blocking TCP socket configured from the connection attributes and connects it
 * through the Begin/End callback, bridged to a task. The first address that connects ends the loop
 * and its socket is returned; a failed address has its socket closed and the error logged, then
 * the next address is tried. Cancellation stops the search at once, and when every address fails
 * the last exception is thrown.
 */
namespace EvteNex.ClientInterface.Connection.Network
{
    using DiffusionCore.Connection.Sockets;
    using DiffusionCore.ExtensionMethods;
    using EvteNex.ClientInterface.Extensions;
    using System;
    using System.Globalization;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using NLog;

    /// <summary>
    ///     A factory for TCP sockets.
    /// </summary>
    internal sealed class TcpSocketFactory : ISocketFactory
    {
        /// <summary>
        ///     The LOG service.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        ///     Exception message used when a no DNS entries exist for a host.
        /// </summary>
        private const string REMOTE_HOST_ERROR_MESSAGE =
            "Can not resolve remote host of \"{0}\".";

        /// <summary>
        ///     Logging message used when a local end-point is set.
        /// </summary>
        private const string LOCAL_END_POINT_LOG_MESSAGE =
            "Binding to local end-point {0}.";

        /// <summary>
        ///     Logging message used when TCP connection is attempted.
        /// </summary>
        private const string BEGIN_TCP_CONNECTION_LOG_MESSAGE =
            "Attempting TCP connection to {0}:{1}.";

        /// <summary>
        ///     Logging message used when TCP connection is successfully established.
        /// </summary>
        private const string SUCCESS_TCP_CONNECTION_LOG_MESSAGE =
            "TCP connection established.";

        /// <summary>
        ///     Logging message used when TCP connection fails.
        /// </summary>
        private const string FAILED_TCP_CONNECTION_LOG_MESSAGE =
            "TCP connection failed: {0}.";

        /// <inheritdoc />
        public async Task<Socket> CreateAndConnectAsync(
            ConnectionAttributes connectionAttributes,
            CancellationToken cancellationToken)
        {
            // A cancelled token fails before any DNS lookup is made.
            cancellationToken.ThrowIfCancellationRequested();

            // DnsSafeHost gives the host in a form the resolver accepts, such as an IPv6 literal
            // without brackets.
            var addresses = await
                Dns.GetHostAddressesAsync(connectionAttributes.Destination.DnsSafeHost).ConfigureAwait(false);

            // An empty result leaves nothing to try, so it is reported as an argument error naming
            // the destination rather than as a connection failure.
            if (addresses.Length == 0)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.InvariantCulture, REMOTE_HOST_ERROR_MESSAGE,
                    connectionAttributes.Destination), "connectionAttributes");
            }

            // socket and last carry state across iterations. After the loop, socket is the
            // connected one, and last is null only if the final attempt succeeded.
            Socket socket = null;
            Exception last = null;
            var remotePort = connectionAttributes.Destination.Port;

            foreach (var address in addresses)
            {
                try
                {
                    // Timeouts of -1 leave blocking sends and receives unbounded, and NoDelay
                    // turns off Nagle batching of small writes. The disabled linger option lets
                    // Close return without waiting for unsent data.
                    socket = new Socket(SocketType.Stream, ProtocolType.Tcp)
                    {
                        SendBufferSize = connectionAttributes.OutputBufferSize,
                        ReceiveBufferSize = connectionAttributes.InputBufferSize,
                        SendTimeout = -1,
                        ReceiveTimeout = -1,
                        Blocking = true,
                        NoDelay = true,
                        LingerState = new LingerOption(enable: false, seconds: 0)
                    };
                    // A value of 0 turns TCP keep-alive off for this socket.
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, 0);

                    // When a local end-point is configured, the socket is bound to it before
                    // connecting, which fixes the source address or port.
                    if (connectionAttributes.LocalEndPoint != null)
                    {
                        LOG.Debug(CultureInfo.InvariantCulture, LOCAL_END_POINT_LOG_MESSAGE, connectionAttributes.LocalEndPoint);
                        socket.Bind(connectionAttributes.LocalEndPoint);
                    }
                    // Checked again so that a cancellation during socket setup does not start a
                    // connection attempt.
                    cancellationToken.ThrowIfCancellationRequested();

                    var connectionSource = new TaskCompletionSource<bool>();

                    // Cancellation completes the awaited task as cancelled. This reaches the catch
                    // as an OperationCanceledException and is rethrown after the socket is closed.
                    using (cancellationToken.Register(() => connectionSource.TrySetCanceled()))
                    {
                        LOG.Debug(CultureInfo.InvariantCulture, BEGIN_TCP_CONNECTION_LOG_MESSAGE, address, remotePort);

                        // The socket and its completion source travel in the async state tuple, so
                        // the callback can finish the connect and complete the task.
                        socket.BeginConnect(address, remotePort,
                            ar =>
                            {
                                var tuple = (Tuple<TaskCompletionSource<bool>, Socket>) ar.AsyncState;

                                try
                                {
                                    // EndConnect rethrows a refused or unreachable connection,
                                    // which faults the task and moves the loop on to the next
                                    // address.
                                    tuple.Item2.EndConnect(ar);
                                    tuple.Item1.SetResult(true);
                                }
                                catch (Exception exception) when (!exception.IsFatal())
                                {
                                    tuple.Item1.TrySetException(exception);
                                }
                            },
                            new Tuple<TaskCompletionSource<bool>, Socket>(connectionSource, socket));

                        await connectionSource.Task.ConfigureAwait(false);
                    }
                    // A cancellation that arrives just as the connect succeeds still aborts, and
                    // the catch closes the newly connected socket.
                    cancellationToken.ThrowIfCancellationRequested();

                    // Clears any failure from an earlier address so that the success is not
                    // reported as an error.
                    last = null;
                }
                catch (Exception exception) when (!exception.IsFatal())
                {
                    last = exception;
                    // Each failed socket is closed before the next address gets a new one, so only
                    // the returned socket stays open.
                    socket.Close();

                    // Cancellation ends the search instead of trying the remaining addresses.
                    if (exception is OperationCanceledException)
                    {
                        throw;
                    }

                    LOG.Error(exception, CultureInfo.InvariantCulture, FAILED_TCP_CONNECTION_LOG_MESSAGE, exception.Message);
                    // For example, with two addresses where the first refuses, that error is
                    // logged here and the second is tried; if the second connects, its socket is
                    // returned.
                    continue;
                }
                // Reached only after a successful connect.
                break;
            }

            // Non-null only when the final address failed, and its exception is then thrown.
            if (last != null)
            {
                throw last;
            }

            LOG.Debug(SUCCESS_TCP_CONNECTION_LOG_MESSAGE);
            return socket;
        }
    }
}
