using System;
using System.Collections.Concurrent;
using System.Threading;

using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Connection.Protocol;
using EvteNex.ClientInterface.Reactive;
using EvteNex.ClientInterface.Extensions;

using static EvteNex.DiffusionCore.ExtensionMethods.DisposableExtensions;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>Implementation of the outbound channel.</summary>
    internal sealed class OutboundChannel : IOutboundChannel
    {
        /// <summary>Dispatcher used to send events to subscribers of the connection's outbound observable.</summary>
        private readonly ValueDispatcher<IMessage> dispatcher = new ValueDispatcher<IMessage>();

        /// <summary>Network connection to write messages to.</summary>
        private readonly INetworkConnection network;

        /// <summary>Protocol to encode messages with.</summary>
        private readonly IProtocol protocol;

        /// <summary>Queue of messages to send.</summary>
        private readonly BlockingCollection<IMessage> queue;

        /// <summary>The <see cref="ManualResetEventSlim"/> used to signal when the main loop has ended.</summary>
        private readonly ManualResetEventSlim loopEnded = new ManualResetEventSlim(initialState: false);

        /// <summary>The subscription to the message dispatcher.</summary>
        private IDisposable subscription;

        /// <summary>Last message to send.</summary>
        private volatile IMessage lastMessage;

        /// <summary>
        /// The time to allow sending enqueued messages when shutting down the channel.
        /// </summary>
        public TimeSpan FlushTimeout { get; set; } = TimeSpan.FromSeconds(1.0);

        /// <summary>
        /// Constructs an outbound channel from a network stream and a protocol.
        /// </summary>
        /// <param name="observer">Observer to be subscribed to the dispatcher.</param>
        /// <param name="network"><see cref="INetworkConnection"/>Network connection to write messages to.</param>
        /// <param name="protocol">Protocol with which to encode messages.</param>
        /// <param name="queue">Queue of messages to write.</param>
        /// <param name="identifier">Identifier to use for the thread.</param>
        public OutboundChannel(IObserver<IMessage> observer, INetworkConnection network, IProtocol protocol, BlockingCollection<IMessage> queue, Guid identifier)
        {
            this.network = network;
            this.protocol = protocol;
            this.queue = queue;
            this.subscription = dispatcher.Subscribe(observer);

            // The writer runs on its own background thread, so a channel that is never disposed
            // does not keep the process alive. Only this thread writes, so messages go out in the
            // order they were added.
            var writeThread = new Thread(Loop)
            {
                IsBackground = true,
                Name = $"Diffusion.Client.OutboundChannel#{identifier}"
            };
            writeThread.Start();
        }

        /// <inheritdoc/>
        public void AddMessage(IMessage message)
        {
            // TryAdd without a timeout fails at once on a full bounded queue instead of blocking
            // the caller. It throws once adding has been completed.
            if (!queue.TryAdd(message))
            {
                throw new InvalidOperationException($"Failed to queue message! Queue limit of {queue.BoundedCapacity} reached.");
            }
        }

        /// <inheritdoc/>
        public void DropQueueAndSendLast(IMessage message)
        {
            // Set before CompleteAdding because the loop reads this field only after the queue is
            // completed, so it always sees the message.
            lastMessage = message;

            // Invalidate the queue and then quickly empty it
            queue.CompleteAdding();
            // Draining lets IsCompleted become true, so the loop skips whatever was still queued
            // and goes straight to the last message.
            while (queue.TryTake(out _))
            {}
        }

        /// <summary>
        /// Implementation of the <see cref="IDisposable"/> interface.
        /// </summary>
        public void Dispose()
        {
            // Only the first caller gets the subscription, so the shutdown steps run once even for
            // repeated or concurrent calls.
            var oldSubscription = Interlocked.Exchange(ref subscription, null);

            if (oldSubscription != null)
            {
                queue.CompleteAdding();

                // Wait for the loop thread to finish flushing the remaining messages...
                loopEnded.Wait(FlushTimeout);
                // Observers are completed only after the loop has published what was left.
                dispatcher.OnCompleted();

                oldSubscription.SafeDispose();
            }
        }

        /// <summary>
        /// Main thread run loop.
        /// </summary>
        private void Loop()
        {
            try
            {
                while (!queue.IsCompleted)
                {
                    // The network is flushed only when the queue is momentarily empty, so a burst
                    // of messages shares one flush.
                    if (!queue.TryTake(out var message))
                    {
                        // No messages immediately available, flush the network.
                        network.OutboundStream.Flush();

                        try
                        {
                            // Take blocks until a message arrives and throws
                            // InvalidOperationException once the queue is completed and empty.
                            message = queue.Take();
                        }
                        catch (InvalidOperationException)
                        {
                            break;  // signals complete
                        }
                    }

                    // Publish the message before writing, as writing could
                    // result in the connection being closed, we remove the
                    // queue, and terminate this loop leaving no chance for
                    // subscribers to see the "last" message.
                    dispatcher.OnNext(message);

                    protocol.WriteMessage(network, message);
                }

                var drop = lastMessage;
                if (drop != null)
                {
                    dispatcher.OnNext(drop);
                    protocol.WriteMessage(network, drop);
                }

                network.OutboundStream.Flush();

                loopEnded.Set();
            }
            catch (Exception exception)
            {
                /*
                 * Allow the fatal exceptions to escape as they have been caused by external factors outside of the
                 * control of the implementation.
                 */
                if (exception.IsFatal())
                {
                    throw;
                }

                // Set on the error path too, so Dispose stops waiting instead of running out
                // FlushTimeout.
                loopEnded.Set();

                dispatcher.OnError(exception);
            }
        }
    }
}
