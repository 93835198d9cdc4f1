/*
 * Runs one client session over a network connection. Connect opens the socket, sends a connection
 * request with credentials and proposed properties, checks the response, then opens an inbound and
 * an outbound channel. Each outgoing message passes through flow control and is recorded in a
 * recovery buffer before it is queued. Reconnect uses that buffer to replay messages into the new
 * queue, starting from the recovery sequence in the server's response. Inbound buffers come back
 * through HandleBufferMessage, which parses them and dispatches them to the callbacks given to
 * SetEvents. Close queues a close request without waiting for a reply and then disposes the socket
 * and channels.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Connection.Protocol;
using EvteNex.ClientInterface.FlowControl;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.Core.Connection.Connectors;
using EvteNex.ClientInterface.Reactive;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Subscription;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Messaging.Control;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.Connectors;
using EvteNex.DiffusionCore.Connection.Connectors.Connection;
using EvteNex.DiffusionCore.Exceptions;
using EvteNex.DiffusionCore.BufferUnpacker;
using EvteNex.DiffusionCore.ExtensionMethods;
using NLog;

namespace EvteNex.DiffusionCore.Connection.Connectors
{
    internal sealed class DiffusionClientTcpConnection : IClientConnection
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Holds the most recent connect or reconnect response, including the session token that
        /// Reconnect sends back.
        /// </summary>
        public ConnectionResponse LastResponse { get; private set; }
        /// <summary>
        /// Falls back to placeholder text when the response carries no session identifier.
        /// </summary>
        public string ClientId => LastResponse.SessionIdentifier?.ToString()
            ?? "Not connected.";
        public ConnectionAttributes ConnectionAttributes { get; private set; }
        public INetworkConnection NetworkChannel { get; private set; }
        private readonly ConnectionDetails connectionDetails;
        private readonly IReadOnlyDictionary<string, string> proposedProperties;
        private readonly int reconnectionTimeout;
        private readonly IFlowControlBuilder flowControlBuilder;
        /// <summary>
        /// Outlives individual sockets: it is created once with the server's recovery buffer size
        /// and is read again on every Reconnect, so it must not be recreated per connection.
        /// </summary>
        private readonly IMessageRecovery<IMessage> messageRecovery;
        private readonly IMessageParser messageParser;
        private readonly WebSocketMessageBufferUnpacker bufferUnpacker;
        /// <summary>
        /// Set by SetEvents and always invoked with ?., so an event raised before SetEvents is
        /// called is dropped silently.
        /// </summary>
        private Action<Exception, bool> onError;
        private Action<IMessage> onMessage;
        private Action onAbort;
        private bool disposed;
        /// <summary>
        /// Per-connection state: null until the first Connect, rebuilt by OpenChannels, and cleared
        /// again by CloseSocket.
        /// </summary>
        private IProtocol protocol;
        private IInboundChannel inboundChannel;
        private IOutboundChannel outboundChannel;
        private IFlowControl flowControl;

        public DiffusionClientTcpConnection(
                ConnectionDetails connectionDetails,
                IFlowControlBuilder flowControlBuilder,
                int reconnectionTimeout,
                IReadOnlyDictionary<string, string> proposedProperties)
        {
            var serverDetails = connectionDetails.ServerDetails;

            var recoveryBufferSize = serverDetails.RecoveryBufferSize;
            this.connectionDetails = connectionDetails;
            this.proposedProperties = proposedProperties;
            messageRecovery = new MessageRecovery<IMessage>(recoveryBufferSize);

            protocol = null;

            this.reconnectionTimeout = reconnectionTimeout;
            this.flowControlBuilder = flowControlBuilder;

            flowControl = null;

            messageParser = new MessageParser();

            bufferUnpacker = new WebSocketMessageBufferUnpacker();

            inboundChannel = null;
            outboundChannel = null;
        }

        /// <summary>
        /// The finalizer path only marks the instance disposed; sockets and channels are released
        /// only through an explicit Dispose.
        /// </summary>
        ~DiffusionClientTcpConnection()
        {
            Dispose(false);
        }

        public void SetEvents(
                Action<IMessage> onMessage,
                Action onAbort,
                Action<Exception, bool> onError)
        {
            this.onAbort = onAbort;
            this.onMessage = onMessage;
            this.onError = onError;
        }

        public void Connect()
        {
            var serverDetails = connectionDetails.ServerDetails;

            // WriteTimeout is clamped into int range before the cast, so a value above
            // int.MaxValue becomes int.MaxValue instead of wrapping.
            ConnectionAttributes = new ConnectionAttributes()
                .SetDestination(serverDetails.Url)
                .SetOutputBufferSize(serverDetails.Settings.OutputBufferSize)
                .SetInputBufferSize(serverDetails.Settings.InputBufferSize)
                .SetMaximumMessageSize(serverDetails.MaximumMessageSize)
                .SetWriteTimeout(
                    (int) Math.Max(
                        Math.Min(int.MaxValue, serverDetails.WriteTimeout),
                        int.MinValue))
                .SetLocalEndPoint(serverDetails.LocalEndPoint)
                .SetHttpProxy(serverDetails.ProxyAttributes)
                .SetCertificateValidationCallback(serverDetails.RemoteCertificateValidationCallback)
                .SetConnectionTimeout(serverDetails.ConnectionTimeout)
                .SetReconnectionTimeout(reconnectionTimeout);

            try
            {
                var clientSocketFactory = SocketFactories.FromAttributes(ConnectionAttributes);
                // Blocking on .Result wraps failures in AggregateException; the catch rethrows the
                // inner exception so callers see the original type.
                NetworkChannel = NetworkConnectionFactories.FromAttributes(ConnectionAttributes)
                    .ConnectAsync(clientSocketFactory, ConnectionAttributes, CancellationToken.None).Result;
            }
            catch (AggregateException ex)
            {
                LOG.Error(ex, "Connection failed : {0}", ex.Message);

                if (ex.InnerException != null)
                    throw ex.InnerException;
                throw;
            }

            var userCredentials = connectionDetails.Credentials;
            // With no credentials the username is an empty string.
            var username = userCredentials != null
                ? userCredentials.UserName
                : string.Empty;

            protocol = ProtocolFactory.FromAttributes(ConnectionAttributes);

            try
            {
                protocol.WriteConnectionRequest(
                    NetworkChannel,
                    ConnectionAttributes,
                    new ConnectionRequest(username, userCredentials.Credentials, proposedProperties));

                // The response is stored before it is verified, so LastResponse reflects even a
                // rejected attempt; channels open only if Verify returns normally.
                protocol.ReadConnectionResponse(NetworkChannel, out var connectionResponse);
                LastResponse = connectionResponse;
                ResponseCodeProtocol.Verify(connectionResponse.ResponseCode);
                OpenChannels();
            }
            catch (IOException ex)
            {
                LOG.Error(ex, "Connection failed : {0}", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Unlike Connect, the attributes built here set no maximum message size and no connection
        /// or reconnection timeout, and an AggregateException from .Result is not unwrapped.
        /// </summary>
        public void Reconnect(Action onSuccess)
        {
            // Correctly clean-up before attempting to re-connect
            CloseSocket();

            var serverDetails = connectionDetails.ServerDetails;
            var attributes = new ConnectionAttributes()
                .SetDestination(serverDetails.Url)
                .SetOutputBufferSize(serverDetails.Settings.OutputBufferSize)
                .SetInputBufferSize(serverDetails.Settings.InputBufferSize)
                .SetWriteTimeout(
                    (int) Math.Max(
                        Math.Min(int.MaxValue, serverDetails.WriteTimeout),
                        int.MinValue))
                .SetLocalEndPoint(serverDetails.LocalEndPoint)
                .SetHttpProxy(serverDetails.ProxyAttributes)
                .SetCertificateValidationCallback(serverDetails.RemoteCertificateValidationCallback);

            var clientSocketFactory = SocketFactories.FromAttributes(attributes);
            NetworkChannel = NetworkConnectionFactories.FromAttributes(attributes)
                .ConnectAsync(clientSocketFactory, attributes, CancellationToken.None).Result;

            protocol = ProtocolFactory.FromAttributes(attributes);

            // Sends the session token together with the next outbound position
            // (OutboundMessageStart + 1) and the count of inbound messages handled so far.
            var reconnectionRequest = new ReconnectionRequest(
                LastResponse.SessionToken,
                messageRecovery.OutboundMessageStart + 1,
                messageRecovery.InboundMessageCount);
            protocol.WriteReconnectionRequest(NetworkChannel, attributes, reconnectionRequest);

            protocol.ReadConnectionResponse(NetworkChannel, out var connectionResponse);
            LastResponse = connectionResponse;
            ResponseCodeProtocol.Verify(connectionResponse.ResponseCode);

            // On message loss the recovery buffer is reset, and the loss is only logged. With that
            // response code the recovery sequence below is 0.
            if (connectionResponse.ResponseCode == ResponseCode.RECONNECTED_WITH_MESSAGE_LOSS)
            {
                LOG.Warn("{0} reconnected, but messages may have been lost.", connectionResponse.SessionIdentifier);
                // Start recovery again
                messageRecovery.Reset();
            }

            // onSuccess runs before the new channels exist. outboundChannel is null here, so a
            // Send made inside onSuccess is recorded for recovery but not queued.
            onSuccess();

            OpenChannels();
        }

        /// <summary>
        /// Must run after LastResponse holds the current handshake result, because the response
        /// code and recovery sequence decide which buffered messages are replayed.
        /// </summary>
        private void OpenChannels()
        {
            // The handshake is finished, so read and write timeouts are set to -1 before the
            // long-lived channels take over the socket.
            NetworkChannel.SetReadTimeout(-1);
            NetworkChannel.SetWriteTimeout(-1);

            var serverDetails = connectionDetails.ServerDetails;
            // One Guid is shared by the outbound and inbound channels of this connection.
            var clientGuid = Guid.NewGuid();
            // A bounded queue: adding blocks once OutboundQueueSize messages are waiting.
            var queue = new BlockingCollection<IMessage>(serverDetails.OutboundQueueSize);

            // For example, a RECONNECTED response with RecoverySequence 5 gives 4. A fresh
            // connect, or a reconnect with message loss, gives 0.
            int recoverySequence = LastResponse.ResponseCode == ResponseCode.RECONNECTED
                ? LastResponse.RecoverySequence - 1
                : 0;
            // recovery buffer should start with the last msg received by server as its
            // index zero (so the first un-received msg is index one)
            messageRecovery.CopyOutboundMessagesTo(queue, recoverySequence);

            // Flow control measures how full this new queue is, so a fresh controller replaces the
            // previous connection's one.
            flowControl = flowControlBuilder
                    .With(new MessageQueueFlowMeasurement(queue))
                    .Build();
            flowControl.BeginLogging();

            // Outbound errors are reported as fatal, and completion of the outbound channel ends
            // flow-control logging.
            outboundChannel = new OutboundChannel(
                Observer.Create<IMessage>(
                    _ => { /* Do nothing on messages to prevent NRE */ },
                    exception => onError?.Invoke(exception, true),
                    flowControl.EndLogging),
                NetworkChannel,
                protocol,
                queue,
                clientGuid);
            inboundChannel = new InboundChannel(
                Observer.Create<IMessage>(
                    _ => { },
                    exception =>
                    {
                        // End of stream is reported as a fatal error with a null exception, the
                        // same as a zero-byte read.
                        if (exception is EndOfStreamException)
                        {
                            onError?.Invoke(null, true);
                        }
                        else
                        {
                            onError?.Invoke(exception, true);
                        }
                    }),
                NetworkChannel,
                protocol,
                clientGuid,
                this);
        }

        /// <summary>
        /// The first byte of the buffer is the message type, and the parser consumes the rest. The
        /// inbound count rises for every parsed message, ABORT included. Any failure, including one
        /// thrown by the onMessage or onAbort callback, becomes a DiffusionAPIException that
        /// carries only the original message text.
        /// </summary>
        public void HandleBufferMessage(ByteBuffer buffer)
        {
            try
            {
                var type = buffer.Get();
                var message = messageParser.ParseMessage(type, buffer);
                messageRecovery.IncrementInboundMessageCount();
                if (message.Type == MessageType.ABORT)
                {
                    onAbort?.Invoke();
                }
                else
                {
                    onMessage?.Invoke(message);
                }
            }
            catch (Exception e)
            {
                throw new DiffusionAPIException("Message not recognised: " + e.Message);
            }
        }

        public void HandleZeroBytesResult()
        {
            // A zero-byte read is reported as a fatal error with no exception.
            onError?.Invoke(null, true);
        }

        /// <summary>
        /// Order matters: flow control is applied first, then the message is recorded for recovery,
        /// then it is queued. Non-fatal failures are passed to onError with false rather than
        /// thrown, while fatal ones propagate.
        /// </summary>
        public void Send(IMessage message)
        {
            try
            {
                flowControl.Apply();
                messageRecovery.AddOutboundMessage(message);
                outboundChannel?.AddMessage(message);
            }
            catch (Exception ex)
            {
                if (ex.IsFatal()) throw;

                onError?.Invoke(ex, false);
            }
        }

        /// <summary>
        /// Nested try/finally blocks make sure the outbound channel and the socket are disposed and
        /// all three fields cleared even if disposing the inbound channel throws. With no socket
        /// the method does nothing, so repeated calls are harmless.
        /// </summary>
        private void CloseSocket()
        {
            if (NetworkChannel != null)
            {
                try
                {
                    try
                    {
                        inboundChannel?.SafeDispose();
                    }
                    finally
                    {
                        outboundChannel?.SafeDispose();
                    }
                }
                finally
                {
                    NetworkChannel.SafeDispose();
                    NetworkChannel = null;
                    inboundChannel = null;
                    outboundChannel = null;
                }
            }
        }

        /// <summary>
        /// The socket is closed before the error is reported, so the callback sees the connection
        /// already torn down.
        /// </summary>
        public void NotifyTimeout()
        {
            CloseSocket();
            var timeoutException = new TimeoutException("The connection timed out.");
            onError?.Invoke(timeoutException, true);
        }

        public void Close()
        {
            try
            {
                // If the connection never opened or the socket was already closed, outboundChannel
                // is null and the resulting exception is ignored as non-fatal.
                outboundChannel.AddMessage(CloseRequestMessage.INSTANCE);
            }
            catch (Exception ex) when (!ex.IsFatal())
            {
                // Ignore
            }
            finally
            {
                // Dispose runs whether or not the close request could be queued.
                Dispose();
            }

            //We do not wait for a close response from the server, as this could take some time if the server
            //is waiting for the reconnection timeout.
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The disposed flag makes repeated calls no-ops. Only the explicit path closes sockets and
        /// channels, since the finalizer must not touch other managed objects.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                CloseSocket();
                GC.SuppressFinalize(this);
            }

            disposed = true;
        }
    }
}
