/*
 * Opens a TLS connection. A socket from the supplied socket factory is wrapped in a NetworkStream
 * and an SslStream, client authentication against the destination host is raced against a timer of
 * ConnectionTimeout milliseconds, and the authenticated stream becomes a NetworkConnection.
 * Authenticate turns the Begin/End authentication callback into an awaitable task and disposes the
 * stream when it fails. Once the SslStream exists, a timeout, fault or abort in ConnectAsync
 * disposes it before the exception propagates, and the timer is always cancelled before the method
 * leaves.
 */
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Connection.Network
{
    using DiffusionCore.ExtensionMethods;
    using EvteNex.ClientInterface.Extensions;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Net.Security;
    using System.Net.Sockets;
    using NLog;

    /// <summary>
    ///     A factory for secured connections (TLS).
    /// </summary>
    internal sealed class SecureNetworkConnectionFactory : INetworkConnectionFactory
    {
        /// <summary>
        ///     The LOG service.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        ///     Logging message used when a secure connection is open.
        /// </summary>
        private const string AUTHENTICATION_LOG_MESSAGE =
            "Open secure connection.";

        /// <summary>
        ///     Logging message used when a secure connection is successfully open.
        /// </summary>
        private const string AUTHENTICATION_SUCCESS_LOG_MESSAGE =
            "Secure connection established.";

        /// <summary>
        ///     Logging message used when a secure connection cannot be created.
        /// </summary>
        private const string AUTHENTICATION_FAILED_LOG_MESSAGE =
            "Secure connection failed: {0}";

        /// <inheritdoc />
        public async Task<INetworkConnection> ConnectAsync(
            ISocketFactory socketFactory, ConnectionAttributes connectionAttributes, CancellationToken cancellationToken)
        {
            // The NetworkStream owns the socket and the SslStream does not leave the NetworkStream
            // open, so disposing sslStream alone releases the whole chain. The validation callback
            // from the attributes decides whether the server certificate is accepted.
            var sslStream = new SslStream(
                new NetworkStream(
                    await socketFactory.CreateAndConnectAsync(connectionAttributes, cancellationToken).ConfigureAwait(false),
                    ownsSocket: true),
                leaveInnerStreamOpen: false,
                connectionAttributes.CertificateValidationCallback);

            INetworkConnection result = null;
            // These timeouts apply to blocking reads and writes on the stream, and they stay on
            // the returned connection until changed through SetReadTimeout or SetWriteTimeout.
            sslStream.WriteTimeout = connectionAttributes.ConnectionTimeout;
            sslStream.ReadTimeout = connectionAttributes.ConnectionTimeout;

            // This source only cancels the timeout delay, so the finally block can stop the timer
            // whether authentication wins, fails or times out. The caller's token goes separately
            // to Authenticate.
            var cancellationTokenSource = new CancellationTokenSource();

            try
            {
                // For example, a ConnectionTimeout of 10000 makes this task complete after ten
                // seconds unless the source is cancelled first.
                var timeout = Task.Delay(
                    connectionAttributes.ConnectionTimeout, cancellationTokenSource.Token);

                Task<INetworkConnection> authentication = null;

                try
                {
                    // Failures inside the async Authenticate method surface through the returned
                    // task and are handled after the race below.
                    authentication = Authenticate(sslStream, connectionAttributes, cancellationToken);
                }
                catch (Exception exception) when (!exception.IsFatal())
                {
                    LOG.Error(exception, "Connection authentication failed: {0}", exception.Message);
                    sslStream.SafeDispose();
                    throw;
                }

                // WhenAny completes with whichever task finishes first, and its result is that
                // task itself, so a faulted authentication still completes the race normally.
                var winner = Task.WhenAny(new[] { authentication, timeout });

                try
                {
                    // Blocks the calling thread until one of the two tasks finishes.
                    winner.Wait();
                }
                catch (Exception exception) when (!exception.IsFatal())
                {
                    LOG.Error(exception, "Connection attempt failed: {0}", exception.Message);
                    sslStream.SafeDispose();
                    throw;
                }

                // If the timer finished first, authentication is still outstanding. Disposing the
                // stream closes the socket beneath it, and the attempt is reported as an
                // IOException.
                if (!Equals(winner.Result, authentication))
                {
                    LOG.Warn("Connection timeout reached");
                    sslStream.SafeDispose();
                    throw new IOException("A connection attempt failed because the connected party did not properly respond after a period of time");
                }

                // Authentication finished first but faulted, or was cancelled through the caller's
                // token. Its AggregateException is rethrown when present; a cancelled task has
                // none, so it yields InvalidOperationException.
                if (winner.Result.IsFaulted || winner.Result.IsCanceled)
                {
                    LOG.Warn("Connection aborted.");
                    sslStream.SafeDispose();
                    if (winner.Result.Exception != null)
                    {
                        throw winner.Result.Exception;
                    }

                    throw new InvalidOperationException("Connection aborted.");
                }

                // The task has already completed successfully here, so awaiting it only unwraps
                // the NetworkConnection without blocking.
                result = await authentication.ConfigureAwait(false);
            }
            finally
            {
                // Cancelling stops the pending delay so that no timer outlives the attempt.
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
            }

            // result is non-null only when authentication completed; every other path leaves by
            // throwing.
            return result;
        }

        /// <summary>
        ///     Authenticates the client as a network stream.
        /// </summary>
        /// <param name="networkStream">The stream.</param>
        /// <param name="connectionAttributes">The attributes.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        ///     A task that represents the asynchronous authentication operation.
        /// </returns>
        private async Task<INetworkConnection> Authenticate(
            SslStream networkStream, ConnectionAttributes connectionAttributes, CancellationToken cancellationToken)
        {
            try
            {
                // A token that is already cancelled aborts before any handshake starts, and the
                // catch below then disposes the stream.
                cancellationToken.ThrowIfCancellationRequested();
                // This source bridges the callback-based BeginAuthenticateAsClient to a task; its
                // bool value means nothing beyond completion.
                var authenticationSource = new TaskCompletionSource<bool>();

                // Cancelling the caller's token cancels the awaited task, not the handshake
                // itself. The registration is removed when the using block ends.
                using (cancellationToken.Register(() => authenticationSource.TrySetCanceled()))
                {
                    LOG.Debug(CultureInfo.InvariantCulture, AUTHENTICATION_LOG_MESSAGE);

                    // The destination host name is sent as the target host of the handshake. The
                    // completion source and the stream travel in the async state tuple for the
                    // callback to use.
                    networkStream.BeginAuthenticateAsClient(connectionAttributes.Destination.Host,
                        ar =>
                        {
                            var tuple = (Tuple<TaskCompletionSource<bool>, SslStream>) ar.AsyncState;

                            try
                            {
                                // EndAuthenticateAsClient rethrows any handshake failure, which is
                                // passed into the task instead of escaping on the callback thread.
                                tuple.Item2.EndAuthenticateAsClient(ar);
                                tuple.Item1.SetResult(true);
                            }
                            catch (Exception exception) when (!exception.IsFatal())
                            {
                                tuple.Item1.TrySetException(exception);
                            }
                        },
                        new Tuple<TaskCompletionSource<bool>, SslStream>(authenticationSource, networkStream));

                    // Resumes once the handshake completes or fails, or the token is cancelled;
                    // failures and cancellation land in the catch below.
                    await authenticationSource.Task.ConfigureAwait(false);
                    LOG.Debug(CultureInfo.InvariantCulture, AUTHENTICATION_SUCCESS_LOG_MESSAGE);

                    // The SslStream becomes the connection's underlying stream, so every later
                    // read and write on the connection goes through TLS.
                    return new NetworkConnection(networkStream,
                        connectionAttributes.InputBufferSize, connectionAttributes.OutputBufferSize);
                }
            }
            catch (Exception e) when (!e.IsFatal())
            {
                // On a non-fatal failure the stream, and with it the socket, is disposed before
                // rethrowing, so the caller never receives a half-open stream.
                networkStream.SafeDispose();
                LOG.Error(e, AUTHENTICATION_FAILED_LOG_MESSAGE, e.Message);
                throw;
            }
        }
    }
}
