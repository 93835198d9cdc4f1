using System;
using System.Threading;
using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Connection.Protocol;
using EvteNex.ClientInterface.Extensions;
using EvteNex.DiffusionCore.Connection.Connectors;
using EvteNex.DiffusionCore.ExtensionMethods;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Reactive;

namespace EvteNex.ClientInterface.Connection
{
  /// <summary>
  /// An inbound channel that reads messages from an underlying
  /// <see cref="INetworkConnection"/>.
  /// </summary>
  internal sealed class InboundChannel : IInboundChannel
  {
    /// <summary>
    /// The <see cref="Thread"/> for running the inbound channel.
    /// </summary>
    private readonly Thread thread;

    /// <summary>
    /// The underlying <see cref="INetworkConnection"/> where messages are
    /// read from.
    /// </summary>
    private readonly INetworkConnection network;

    /// <summary>
    /// The <see cref="IProtocol"/> for reading messages.
    /// </summary>
    private readonly IProtocol protocol;

    /// <summary>
    /// The handler of connection.
    /// </summary>
    private readonly IClientConnection connectionHandler;

    /// <summary>
    /// The <see cref="ValueDispatcher{IMessage}"/>.
    /// </summary>
    private readonly ValueDispatcher<IMessage> dispatcher = new ValueDispatcher<IMessage>();

    /// <summary>
    /// A lock object.
    /// </summary>
    private readonly object locker = new object();

    /// <summary>
    /// The <see cref="CancellationTokenSource"/> that is used to manage the
    /// shutdown once the inbound channel is being disposed.
    /// </summary>
    private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

    /// <summary>
    /// An <see cref="IDisposable"/> for the observer of the channel.
    /// </summary>
    private IDisposable subscription;

    /// <summary>
    /// Creates a new instance of <see cref="InboundChannel"/>.
    /// </summary>
    /// <param name="observer">The observer of the channel.</param>
    /// <param name="network">The underlying network connection.</param>
    /// <param name="protocol">The protocol to read messages in.</param>
    /// <param name="identifier">A unique identifier for this instance.</param>
    /// <param name="connectionHandler">The handler of connection.</param>
    public InboundChannel(
        IObserver<IMessage> observer,
        INetworkConnection network,
        IProtocol protocol,
        Guid identifier,
        IClientConnection connectionHandler)
    {
      this.network = network;
      this.protocol = protocol;
      this.connectionHandler = connectionHandler;

      // The observer is subscribed before the thread starts, so no error raised by the first read
      // can be missed.
      subscription = dispatcher.Subscribe(observer);

      // A background thread does not keep the process alive if Dispose is never called.
      thread = new Thread(Loop)
      {
        IsBackground = true,
        Name = $"Diffusion.Client.InboundChannel#{identifier}"
      };
      thread.Start();
    }

    /// <summary>
    /// Disposes of all internal resources and the <see cref="network"/>.
    /// </summary>
    public void Dispose()
    {
      // The lock and the null check make Dispose idempotent; only the first call cancels,
      // completes and interrupts.
      lock (locker)
      {
        if (subscription != null)
        {
          // Cancellation is requested before completing the dispatcher so the loop stops after the
          // current read instead of starting another.
          cancellationTokenSource.Cancel();
          dispatcher.OnCompleted();
          subscription.SafeDispose();
          subscription = null;
          // Interrupt breaks the thread out of a blocking wait; a read blocked in the network
          // layer may only end when the connection itself closes.
          thread.Interrupt();
        }
      }
    }

    /// <summary>
    /// The main loop that is executed on a thread by this inbound channel.
    /// </summary>
    private void Loop()
    {
      CancellationToken cancellationToken = cancellationTokenSource.Token;

      try
      {
        // The token is checked only between messages, so one ReadMessage call always runs to
        // completion or throws.
        while (!cancellationToken.IsCancellationRequested)
        {
          protocol.ReadMessage(network, connectionHandler);
        }
      }
      catch (Exception exception)
      {
        // Fatal exceptions are rethrown and end the thread; all others are forwarded to the
        // observer and end the loop.
        if (exception.IsFatal()) throw;
        dispatcher.OnError(exception);
      }
    }
  }
}
