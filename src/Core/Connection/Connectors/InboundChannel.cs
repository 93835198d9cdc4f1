using System;
using System.Threading;

using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection;
using EvteNex.DiffusionCore.Connection.Sockets;
using EvteNex.DiffusionCore.ExtensionMethods;

namespace EvteNex.ClientInterface.Core.Connection.Connectors
{
    /// <summary>
    /// Abstraction on how we read from the server on the client side.
    /// The client could run single-threaded, or it might have its own
    /// reader thread. In addition to responding to reads from the server
    /// this class responds obtaining a sequence number, which is used by
    /// the outbound side to determine the sequence number for the next
    /// write. Ensuring consistent sequence numbers on the client side is
    /// essential so the server to correctly identify the client.
    /// </summary>
    internal sealed class InboundChannel
    {
        private int sequence;

        private ThreadedInboundQueue threadedQueue;

        /// <summary>
        /// Gets the inbound sequence number used when receiving/reading messages from the server.
        /// </summary>
        public int Sequence => sequence;

        /// <summary>
        /// Begin reading messages. This method is non-blocking, and will cause
        /// the OnUnpackBuffer() method (provided by the client) to run.
        /// </summary>
        /// <param name="initialResponse">The buffer containing the initial handshake response</param>
        /// <param name="serverDetails">The details of the server to connect to.</param>
        /// <param name="onSocketRead">A callback to execute when some data has been read from the socket.</param>
        /// <param name="onZeroBytesResult">A callback to execute when the socket has been closed.</param>
        /// <param name="onUnpackBuffer">A callback to execute when a buffer is ready to unpack.</param>
        /// <param name="onError">A callback to execute when an error occurs.</param>
        public void Open(
            ByteBuffer initialResponse,
            ServerDetails serverDetails,
            Func<byte[], ReadResult> onSocketRead,
            Action onZeroBytesResult,
            Action<ByteBuffer> onUnpackBuffer,
            Action<Exception> onError)
        {
            // Starting a new queue replaces any running one; the old one has errors suppressed
            // before disposal so its interrupted thread does not report a failure.
            var runningInboundQueue = Interlocked.Exchange(
                ref threadedQueue,
                new ThreadedInboundQueue(
                    initialResponse,
                    serverDetails,
                    onSocketRead,
                    onZeroBytesResult,
                    onUnpackBuffer,
                    onError));

            if (runningInboundQueue != null)
            {
                runningInboundQueue.SuppressErrors();
                runningInboundQueue.SafeDispose();
            }
        }

        /// <summary>
        /// Increment the sequence number as a result of processing an incoming message.
        /// </summary>
        public void IncrementSequence()
        {
            // Atomic increment because the inbound thread updates the count while other threads
            // read Sequence.
            Interlocked.Increment(ref sequence);
        }

        /// <summary>
        /// Reset the sequence number, so as to be ready for a reconnect.
        /// </summary>
        public void ResetSequence()
        {
            Interlocked.Exchange(ref sequence, 0);
        }

        /// <summary>
        /// Close stuff down. Does nothing if already closed.
        /// </summary>
        public void Close()
        {
            // Taking the queue and nulling it in one step makes repeated Close calls do nothing.
            var channel = Interlocked.Exchange(ref threadedQueue, null);

            if (channel != null)
            {
                channel.SuppressErrors();
                channel.SafeDispose();
            }
        }

        private sealed class ThreadedInboundQueue : IDisposable
        {
            /// <summary>
            /// Starts at -1 so the first thread name ends in 0.
            /// </summary>
            private static int CHANNEL_ID = -1;
            private static int NextChannelId => Interlocked.Increment(ref CHANNEL_ID);
            private readonly ByteBuffer unpackingBuffer;

            private readonly ServerDetails serverDetails;

            private readonly Func<byte[], ReadResult> onSocketRead;

            private readonly Thread inboundThread;

            private readonly Action<ByteBuffer> onUnpackBuffer;

            private readonly Action onZeroBytesResult;

            private readonly Action<Exception> onError;

            private volatile bool suppressErrors;

            public ThreadedInboundQueue(
                ByteBuffer initialResponse,
                ServerDetails serverDetails,
                Func<byte[], ReadResult> onSocketRead,
                Action onZeroBytesResult,
                Action<ByteBuffer> onUnpackBuffer,
                Action<Exception> onError)
            {
                this.serverDetails = serverDetails;
                this.onSocketRead = onSocketRead;
                this.onError = onError;
                this.onUnpackBuffer = onUnpackBuffer;
                this.onZeroBytesResult = onZeroBytesResult;

                unpackingBuffer = new ByteBuffer(serverDetails.InputBufferSize, true);

                // Seed the unpacking buffer with any residue from the IO level.
                unpackingBuffer.Put(initialResponse.Bytes, initialResponse.Position, initialResponse.Remaining);
                unpackingBuffer.Flip();
                onUnpackBuffer(unpackingBuffer);

                inboundThread = new Thread(InboundLoop)
                {
                    IsBackground = true,
                    Name = "Diffusion.InboundChannel#" + NextChannelId
                };

                inboundThread.Start();
            }

            public void SuppressErrors()
            {
                suppressErrors = true;
            }

            public void Dispose()
            {
                // Interrupt ends the read loop through an exception, which suppressErrors keeps
                // from reaching onError when set.
                inboundThread.Interrupt();
            }

            private void InboundLoop()
            {
                var bytes = new byte[serverDetails.InputBufferSize];
                try
                {
                    while (true)
                    {
                        var result = onSocketRead(bytes);
                        // A zero-byte read means the socket closed; the loop reports it and ends
                        // without calling onError.
                        if (result.BytesRead == 0)
                        {
                            onZeroBytesResult();
                            return;
                        }
                        // Appends to the unpacking buffer, which onUnpackBuffer is expected to
                        // leave ready for writing again.
                        unpackingBuffer.Put(bytes, 0, result.BytesRead);
                        unpackingBuffer.Flip();
                        onUnpackBuffer(unpackingBuffer);
                    }
                }
                catch (Exception exception)
                {
                    if (!suppressErrors)
                    {
                        onError(exception);
                    }
                }
            }
        }
    }
}
