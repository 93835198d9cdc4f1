/*
 * Wraps one network stream in two buffered streams, one for reading and one for writing, and
 * exposes that stream's timeouts. Timeout changes are forwarded to the underlying stream. Dispose
 * detaches it atomically, so only the first call closes it.
 */
using System;
using System.IO;
using System.Threading;
using EvteNex.DiffusionCore.Connection.Sockets;
using EvteNex.DiffusionCore.ExtensionMethods;

namespace EvteNex.ClientInterface.Connection.Network
{
    /// <inheritdoc/>
    internal sealed class NetworkConnection : INetworkConnection, IDisposable
    {
        /// <inheritdoc/>
        public Stream InboundStream { get; }

        /// <inheritdoc/>
        public Stream OutboundStream { get; }

        /// <inheritdoc/>
        public int ReadTimeout => networkStream.ReadTimeout;

        /// <inheritdoc/>
        public int WriteTimeout => networkStream.WriteTimeout;

        /// <summary>
        /// Set to null by Dispose; after that the timeout setters check for null and do nothing.
        /// </summary>
        private Stream networkStream;

        /// <summary>
        /// Initializes an instance of <see cref="NetworkConnection"/>.
        /// </summary>
        /// <param name="networkStream">The underlying network stream used for IO.</param>
        /// <param name="inboundBufferSize">The inbound buffer size.</param>
        /// <param name="outboundBufferSize">The outbound buffer size.</param>
        public NetworkConnection(Stream networkStream, int inboundBufferSize, int outboundBufferSize)
        {
            this.networkStream = networkStream;
            // Both buffers sit over the same stream, so buffered reads and writes stay independent
            // while sharing one socket.
            InboundStream = new BufferedStream(networkStream, inboundBufferSize);
            OutboundStream = new BufferedStream(networkStream, outboundBufferSize);
        }

        /// <inheritdoc/>
        public void SetWriteTimeout(int timeoutInMilliseconds)
        {
            if (networkStream != null)
            {
                networkStream.WriteTimeout = timeoutInMilliseconds;
            }
        }

        /// <inheritdoc/>
        public void SetReadTimeout(int timeoutInMilliseconds)
        {
            if (networkStream != null)
            {
                networkStream.ReadTimeout = timeoutInMilliseconds;
            }
        }

        /// <inheritdoc/>
        public ReadResult Read(byte[] buffer)
        {
            // Reads at most buffer.Length bytes through the inbound buffer; the count, which
            // Stream.Read makes 0 at end of stream, goes into the ReadResult.
            return new ReadResult(InboundStream.Read(buffer, 0, buffer.Length));
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Safe for double close
            var self = Interlocked.Exchange(ref networkStream, null);
            // Only the caller that got the non-null stream from Interlocked.Exchange closes it;
            // the two buffered wrappers are neither flushed nor disposed here.
            if (self != null)
            {
                try
                {
                    self.Close();
                }
                finally
                {
                    self.SafeDispose();
                }
            }
        }
    }
}
