/*
 * Runs one background reader thread per channel. The thread repeatedly asks the protocol to read
 * from the network connection on behalf of the connection handler until Dispose cancels it.
 * Non-fatal failures end the loop and reach the subscribed observer as OnError, and Dispose sends
 * OnCompleted. A thread-static field records whose handlers run on the current thread, so
 * RunsHandlersOf can answer for the caller.
 */
using System;
using System.Threading;
using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Connection.Protocol;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Reactive;
using EvteNex.DiffusionCore.Connection.Connectors;
using EvteNex.DiffusionCore.ExtensionMethods;

namespace EvteNex.ClientInterface.Connection
{
    internal sealed class InboundChannel : IInboundChannel
    {
        /// <summary>
        /// Loop sets this once on the reader thread. Each thread sees its own value, and a thread
        /// that never ran Loop sees null, so RunsHandlersOf is true only inside that connection's
        /// reader.
        /// </summary>
        [ThreadStatic]
        private static IClientConnection handlersRunOnThisThread;

        private readonly object locker = new object();

        private readonly INetworkConnection network;
        private readonly IProtocol protocol;
        private readonly IClientConnection connectionHandler;
        private readonly ValueDispatcher<IMessage> dispatcher = new ValueDispatcher<IMessage>();

        private IDisposable subscription;

        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public InboundChannel(System.IObserver<IMessage> observer, INetworkConnection network, IProtocol protocol, Guid identifier, IClientConnection connectionHandler)
        {
            this.network = network;
            this.protocol = protocol;
            this.connectionHandler = connectionHandler;

            subscription = dispatcher.Subscribe(observer);

            // The thread is a background thread, so it does not keep the process alive, and the
            // identifier in its name tells channels apart.
            var thread = new Thread(Loop)
            {
                IsBackground = true,
                Name = string.Format("Diffusion.Client.InboundChannel#{0}", identifier)
            };
            thread.Start();
        }

        public static bool RunsHandlersOf(IClientConnection connection)
        {
            return handlersRunOnThisThread == connection;
        }

        public void Dispose()
        {
            lock(locker)
            {
                // A null subscription doubles as the disposed flag, which makes a second Dispose
                // do nothing. Cancelling first lets the loop stop at its next check.
                if (subscription != null)
                {
                    cancellationTokenSource.Cancel();
                    dispatcher.OnCompleted();
                    subscription.SafeDispose();
                    subscription = null;
                }
            }
        }

        void Loop()
        {
            handlersRunOnThisThread = connectionHandler;
            var cancellationToken = cancellationTokenSource.Token;
            try
            {
                for(;;)
                {
                    // The token is checked only between reads, and it is also passed to
                    // ReadMessage, so a read in progress ends only as far as that call honours it.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    protocol.ReadMessage(network, connectionHandler, cancellationToken);
                }
            }
            catch (Exception exception)
            {
                if (exception.IsFatal())
                {
                    // A fatal exception is rethrown on the reader thread, where it goes unhandled
                    // and ends the process.
                    throw;
                }
                dispatcher.OnError(exception);
            }
        }
    }
}
