using System;
using System.Collections.Concurrent;
using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Connection.Protocol;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Reactive;
using EvteNex.DiffusionCore.ExtensionMethods;
using System.Threading;

namespace EvteNex.ClientInterface.Connection
{
  /// <summary>
  /// Implementation of <see cref="IOutboundChannel"/> that has an underlying
  /// <see cref="INetworkConnection"/>.
  /// </summary>
  internal sealed class OutboundChannel : IOutboundChannel
  {
    /// <summary>
    /// Timeout for the thread to complete flushing all outgoing messages.
    /// </summary>
    private static readonly int FLUSH_TIMEOUT_IN_MILLISECONDS = 1000;

    /// <summary>
    /// The thread that this channel is running on.
    /// </summary>
    private readonly Thread thread;

    /// <summary>
    /// The underlying network stream where messages are written to.
    /// </summary>
    private readonly INetworkConnection network;

    /// <summary>
    /// The protocol scheme used to write messages.
    /// </summary>
    private readonly IProtocol protocol;

    /// <summary>
    /// Queue which to read messages to send from
    /// </summary>
    private readonly BlockingCollection<IMessage> queue;

    /// <summary>
    /// The <see cref="ValueDispatcher{IMessage}"/>.
    /// </summary>
    private readonly ValueDispatcher<IMessage> dispatcher =
        new ValueDispatcher<IMessage>();

    /// <summary>
    /// Set only when the loop ends normally after draining the queue; Dispose waits on it to let
    /// pending messages be written.
    /// </summary>
    private readonly ManualResetEventSlim shutdownEvent =
        new ManualResetEventSlim(false);

    /// <summary>
    /// An <see cref="IDisposable"/> for the observer of the channel.
    /// </summary>
    private IDisposable subscription;

    /// <summary>
    /// Creates a new instance of <see cref="OutboundChannel"/>.
    /// </summary>
    /// <param name="observer">The observer of the channel.</param>
    /// <param name="network">The underlying network connection.</param>
    /// <param name="protocol">The protocol to write messages in.</param>
    /// <param name="queue">
    /// The queue which to read outbound messages from
    /// </param>
    /// <param name="identifier">A unique identifier for this instance.</param>
    public OutboundChannel(
        IObserver<IMessage> observer,
        INetworkConnection network,
        IProtocol protocol,
        BlockingCollection<IMessage> queue,
        Guid identifier)
    {
      this.network = network;
      this.protocol = protocol;
      this.queue = queue;

      subscription = dispatcher.Subscribe(observer);

      thread = new Thread(Loop)
      {
        IsBackground = true,
        Name = $"Diffusion.Client.OutboundChannel#{identifier}"
      };
      thread.Start();
    }

    /// <see cref="IOutboundChannel.AddMessage(IMessage)"/>
    public void AddMessage(IMessage message)
    {
      // TryAdd fails fast when the bounded queue is full, or when adding has been completed,
      // instead of blocking the caller.
      if (!queue.TryAdd(message))
      {
        throw new InvalidOperationException(
            $"Failed to queue message! Queue limit of {queue.BoundedCapacity} reached.");
      }
    }

    /// <summary>
    /// Disposes of all internal resources and the underlying network connection.
    /// </summary>
    public void Dispose()
    {
      // The atomic exchange lets only one concurrent Dispose call perform the shutdown.
      IDisposable sub = Interlocked.Exchange(ref subscription, null);

      if (sub != null)
      {
        // CompleteAdding lets the loop drain what is queued and then leave, rather than wait
        // forever in Take.
        queue.CompleteAdding();
        // If flushing takes longer than one second, for example on a stalled network write, the
        // thread is interrupted instead of holding up Dispose.
        if (!shutdownEvent.Wait(FLUSH_TIMEOUT_IN_MILLISECONDS))
        {
          thread.Interrupt();
        }
        // Observers are completed only after the loop has published what was left.
        dispatcher.OnCompleted();
        sub.SafeDispose();
      }
    }

    /// <summary>
    /// The main loop that is executed on a thread by this outbound channel.
    /// </summary>
    private void Loop()
    {
      try
      {
        while (!queue.IsCompleted)
        {
          // The non-blocking take comes first so that a burst of messages is written without
          // flushing after each one.
          if (!queue.TryTake(out IMessage message))
          {
            // The stream is flushed only when the queue is empty, just before blocking, so
            // buffered bytes are not left unsent while idle.
            network.OutboundStream.Flush();
            try
            {
              message = queue.Take();
            }
            catch (InvalidOperationException)
            {
              // Take throws InvalidOperationException once the queue is marked complete and empty,
              // which is the normal way out of the loop.
              break;
            }
          }
          // Observers see the message before it is written, so they are notified even if the write
          // then throws.
          dispatcher.OnNext(message);
          protocol.WriteMessage(network, message);
        }
        network.OutboundStream.Flush();
        shutdownEvent.Set();
      }
      catch (Exception exception)
      {
        // On a non-fatal error the shutdown event is never set, so Dispose waits the full timeout
        // and then interrupts the thread.
        if (exception.IsFatal()) throw;
        dispatcher.OnError(exception);
      }
    }
  }
}
