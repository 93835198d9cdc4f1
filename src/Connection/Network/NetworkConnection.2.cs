/*
 * Wraps a connected stream as a network connection, with separate buffered streams for reading and
 * writing over the same underlying stream. Timeouts are read from and written to the underlying
 * stream, and disposal closes that stream once.
 */
using System.Threading;

namespace EvteNex.ClientInterface.Connection.Network
{
    using DiffusionCore.Connection.Sockets;
    using DiffusionCore.ExtensionMethods;
    using System.IO;

    /// <summary>
    ///     A connection built on a network stream.
    /// </summary>
    internal sealed class NetworkConnection : INetworkConnection
    {
        /// <summary>
        ///     The network stream.
        /// </summary>
        private Stream networkStream;

        /// <inheritdoc />
        public Stream InboundStream { get; }

        /// <inheritdoc />
        public Stream OutboundStream { get; }

        /// <inheritdoc />
        public int ReadTimeout => networkStream.ReadTimeout;

        /// <inheritdoc />
        public int WriteTimeout => networkStream.WriteTimeout;

        /// <summary>
        ///     Initialise a new instance
        /// </summary>
        public NetworkConnection(Stream networkStream, int inboundBufferSize, int outboundBufferSize)
        {
            this.networkStream = networkStream;
            // Reads and writes use separate BufferedStreams over the one stream, so their buffers
            // never mix. Outbound bytes stay buffered until OutboundStream is flushed or its
            // buffer fills.
            InboundStream = new BufferedStream(networkStream, inboundBufferSize);
            OutboundStream = new BufferedStream(networkStream, outboundBufferSize);
        }

        /// <inheritdoc />
        public void SetWriteTimeout(int timeoutInMilliseconds)
        {
            // Once Dispose has cleared the field, timeout changes are ignored instead of reaching
            // a closed stream.
            if (networkStream != null)
            {
                networkStream.WriteTimeout = timeoutInMilliseconds;
            }
        }

        /// <inheritdoc />
        public void SetReadTimeout(int timeoutInMilliseconds)
        {
            if (networkStream != null)
            {
                networkStream.ReadTimeout = timeoutInMilliseconds;
            }
        }

        /// <inheritdoc />
        public ReadResult Read(byte[] buffer)
        {
            // Fills as much of the buffer as one buffered read supplies; a count of 0 signals the
            // end of the stream.
            return new ReadResult(
                InboundStream.Read(buffer, 0, buffer.Length));
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Exchange swaps in null atomically, so if Dispose runs more than once or on several
            // threads, only one caller gets the stream and closes it.
            var stream = Interlocked.Exchange(ref networkStream, null);

            if (stream != null)
            {
                try
                {
                    // If Close throws, the finally block still runs SafeDispose on the same
                    // stream.
                    stream.Close();
                }
                finally
                {
                    stream.SafeDispose();
                }
            }
        }
    }
}
