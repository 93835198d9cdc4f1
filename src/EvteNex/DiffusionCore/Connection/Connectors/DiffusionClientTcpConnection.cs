using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using NLog;
using EvteNex.ClientInterface.FlowControl;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.BufferUnpacker;
using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Connection.Network;
using EvteNex.ClientInterface.Connection.Protocol;
using EvteNex.ClientInterface.Core.Connection.Connectors;
using EvteNex.DiffusionCore.Connection.Connectors.ExternalClient;
using EvteNex.DiffusionCore.Exceptions;
using EvteNex.DiffusionCore.Connection.Sockets;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Reactive;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialization;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Messaging.Control;
using EvteNex.ClientInterface;
using EvteNex.DiffusionCore.Connection.Connectors.Connection;
using EvteNex.DiffusionCore.ExtensionMethods;

namespace EvteNex.DiffusionCore.Connection.Connectors
{
	/// <summary>
	/// Encapsulates a socket and reads from it continuously.
	/// </summary>
	internal sealed class DiffusionClientTcpConnection : IClientConnection
	{
		/// <summary>
		/// Default logger.
		/// </summary>
		private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// The connection details.
		/// </summary>
		private readonly ConnectionDetails connectionDetails;

		/// <summary>
		/// Sent with each initial connection request. Reconnection requests do not carry them.
		/// </summary>
		private readonly IReadOnlyDictionary<string, string> proposedProperties;

		/// <summary>
		/// The last response.
		/// </summary>
		/// <value>
		/// The last response.
		/// </value>
		public ConnectionResponse LastResponse { get; private set; }

		/// <summary>
		/// Gets the client identifier.
		/// </summary>
		/// <value>
		/// The client identifier.
		/// </value>
		public string ClientId
		{
			get { return LastResponse.SessionIdentifier?.ToString() ?? "Not connected."; }
		}

		/// <summary>
		/// Gets the negotiated connection attributes.
		/// </summary>
		/// <value>
		/// The negotiated connection attributes.
		/// </value>
		public ConnectionAttributes ConnectionAttributes { get; private set; }

		/// <summary>
		/// Gets the network channel.
		/// </summary>
		/// <value>
		/// The network channel.
		/// </value>
		public INetworkConnection NetworkChannel { get; private set; }

		/// <summary>
		/// The reconnection timeout.
		/// </summary>
		private readonly int reconnectionTimeout;

		/// <summary>
		/// A factory used to produce flow control.
		/// </summary>
		private readonly IFlowControlBuilder flowControlBuilder;

		/// <summary>
		/// Deals with message recovery
		/// </summary>
		private readonly IMessageRecovery<IMessage> messageRecovery;

		/// <summary>
		/// Protocol instance to be used for the client.
		/// </summary>
		private IProtocol protocol;

		/// <summary>
		/// The inbound channel.
		/// </summary>
		private IInboundChannel inboundChannel;

		/// <summary>
		/// Outbound encoder that is in use, if we try a new connection on an existing client object, we need this to clean up.
		/// </summary>
		private IOutboundChannel outboundChannel;

		/// <summary>
		/// Used to control and measure the messages that are being processed by the client.
		/// </summary>
		private IFlowControl flowControl;

		/// <summary>
		/// Constructs and initializes attributes required for the new socket connection.
		/// </summary>
		/// <param name="connectionDetails">The connection details.</param>
		/// <param name="flowControlBuilder">A factory used to produce flow control.</param>
		/// <param name="reconnectionTimeout">The reconnection timeout</param>
		/// <param name="proposedProperties">The properties proposed during connection.</param>
		/// <param name="messageParser">Optional message parser instance to use.</param>
		public DiffusionClientTcpConnection(ConnectionDetails connectionDetails,
			IFlowControlBuilder flowControlBuilder,
			int reconnectionTimeout,
			IReadOnlyDictionary<string, string> proposedProperties,
			IMessageParser messageParser = null)
		{
			var details = connectionDetails.ServerDetails;
			this.connectionDetails = connectionDetails;
			this.proposedProperties = proposedProperties;
			// Created once per instance, so recorded outbound messages and the inbound count
			// survive reconnections.
			this.messageRecovery = new MessageRecovery<IMessage>(details.RecoveryBufferSize);
			this.protocol = null;
			this.reconnectionTimeout = reconnectionTimeout;
			this.flowControlBuilder = flowControlBuilder;
			this.flowControl = null;
			this.messageParser = messageParser ?? new MessageParser();

			this.inboundChannel = null;
			this.outboundChannel = null;
		}

		/// <summary>
		/// Disconnect the connection when object is destroyed.
		/// </summary>
		~DiffusionClientTcpConnection()
		{
			// Passes false so the finalizer never touches the socket. It only marks the instance
			// disposed.
			Dispose(false);
		}

		/// <summary>
		/// Creates a new instance of the socket handler.
		/// </summary>
		/// <param name="onMessage">
		/// The action to call when messages are received.
		/// </param>
		/// <param name="onAbort">The action to call when we receive an abort message.</param>
		/// <param name="onError">
		/// The action to call when the socket handler is
		/// closed.
		/// </param>
		public void SetEvents(Action<IMessage> onMessage, Action onAbort, Action<Exception, bool> onError)
		{
			// Any callback may be null. Every call site invokes them with a null check.
			this.onAbort = onAbort;
			this.onMessage = onMessage;
			this.onError = onError;
		}

		/// <summary>
		/// Connect to the server.
		/// </summary>
		public void Connect()
		{
			var details = connectionDetails.ServerDetails;
			// The write timeout is clamped to the int range before the cast, so a large value
			// saturates: 3,000,000,000 becomes 2,147,483,647.
			var attributes = new ConnectionAttributes()
				.SetDestination(details.Url)
				.SetOutputBufferSize(details.Settings.OutputBufferSize)
				.SetInputBufferSize(details.Settings.InputBufferSize)
				.SetMaximumMessageSize(details.MaximumMessageSize)
				.SetWriteTimeout(
					(int) Math.Max(Math.Min(Int32.MaxValue, details.WriteTimeout), Int32.MinValue))
				.SetLocalEndPoint(details.LocalEndPoint)
				.SetHttpProxy(details.ProxyAttributes)
				.SetCertificateValidationCallback(details.RemoteCertificateValidationCallback)
				.SetConnectionTimeout(details.ConnectionTimeout)
				.SetReconnectionTimeout(reconnectionTimeout);

			var credentials = connectionDetails.Credentials;
			var principal = credentials != null ? credentials.UserName : string.Empty;

			try
			{
				// The request writer runs once per hop, so each redirected server receives the
				// same connection request.
				var response = EstablishConnection(attributes,
					(currentProtocol, channel, currentAttributes) =>
					{
						currentProtocol.WriteConnectionRequest(channel, currentAttributes,
							new ConnectionRequest(principal, credentials.Credentials,
								proposedProperties));
					});

				LastResponse = response;
				// The response is stored before verification, so LastResponse holds a rejected
				// response too.
				ResponseCodeProtocol.Verify(response.ResponseCode);

				OpenChannels();
			}
			catch (System.IO.IOException e)
			{
				// Logged and rethrown unchanged. EstablishConnection unwraps AggregateException so
				// that I/O failures can reach this handler.
				LOG.Error(e, "Connection failed : {0}", e.Message);
				throw;
			}
		}

		/// <summary>
		/// Reconnects to the server.
		/// </summary>
		/// <param name="onSuccess">Called when the connection is established successfully.</param>
		public void Reconnect(Action onSuccess)
		{
			CloseSocket();

			var details = connectionDetails.ServerDetails;
			var attributes = new ConnectionAttributes()
				.SetDestination(details.Url)
				.SetOutputBufferSize(details.Settings.OutputBufferSize)
				.SetInputBufferSize(details.Settings.InputBufferSize)
				.SetMaximumMessageSize(details.MaximumMessageSize)
				.SetWriteTimeout(
					(int) Math.Max(Math.Min(Int32.MaxValue, details.WriteTimeout), Int32.MinValue))
				.SetLocalEndPoint(details.LocalEndPoint)
				.SetHttpProxy(details.ProxyAttributes)
				.SetCertificateValidationCallback(details.RemoteCertificateValidationCallback)
				.SetConnectionTimeout(details.ConnectionTimeout)
				.SetReconnectionTimeout(reconnectionTimeout);

			var response = EstablishConnection(attributes,
				(currentProtocol, channel, currentAttributes) =>
				{
					// LastResponse still holds the previous session's response here. It is
					// replaced only after EstablishConnection returns.
					var request = new ReconnectionRequest(LastResponse.SessionToken,
						messageRecovery.OutboundMessageStart + 1,
						messageRecovery.InboundMessageCount);

					currentProtocol.WriteReconnectionRequest(channel, currentAttributes, request);
				});

			LastResponse = response;
			ResponseCodeProtocol.Verify(response.ResponseCode);

			if (response.ResponseCode == ResponseCode.RECONNECTED_WITH_MESSAGE_LOSS)
			{
				// Most likely the resources used by the server to track sessions are being
				// used by too many sessions. It may be time to increase the sessionTimeout
				// and recoveryBufferSize in the configuration of the client/server. It is
				// also important to ensure the client follows best practices for reconnects
				// which have been described in the documentation.
				LOG.Warn("{0} reconnected, but messages may have been lost.",
					response.SessionIdentifier);
				messageRecovery.Reset();
			}

			// Runs before OpenChannels. A Send from this callback is recorded for recovery but
			// skips the outbound channel, which CloseSocket left null. OpenChannels then copies
			// recorded messages into the new queue.
			onSuccess.Invoke();

			OpenChannels();
		}

		/// <summary>
		/// Establish a server connection. Will track any redirects received until
		/// until a non-redirect response is received.
		/// </summary>
		/// <param name="attributes">Initial connection attributes to use for connect.</param>
		/// <param name="writeRequest">Invoked to write the request as a connect or reconnect request.</param>
		/// <returns>The response</returns>
		private ConnectionResponse EstablishConnection(
			ConnectionAttributes attributes,
			Action<IProtocol, INetworkConnection, ConnectionAttributes> writeRequest)
		{
			var redirectContext = new RedirectContext(attributes.Destination);

			// Ends only by returning a non-redirect response or by throwing. Each redirect closes
			// the socket and retries with the redirected attributes.
			while (true)
			{
				ConnectionAttributes = attributes;

				try
				{
					var socketFactory = SocketFactories.FromAttributes(attributes);
					NetworkChannel =
						NetworkConnectionFactories.FromAttributes(attributes)
							.ConnectAsync(socketFactory, attributes, CancellationToken.None).Result;
				}
				catch (AggregateException e)
				{
					LOG.Error(e, "Connection failed : {0}", e.Message);
					// Rethrows the inner exception so callers see the real failure type rather
					// than AggregateException.
					if (e.InnerException != null) throw e.InnerException;
					throw;
				}

				protocol = ProtocolFactory.FromAttributes(attributes);
				writeRequest(protocol, NetworkChannel, attributes);
				protocol.ReadConnectionResponse(NetworkChannel, out var response);

				if (response.ResponseCode != ResponseCode.REDIRECTED)
				{
					return response;
				}

				CloseSocket();
				attributes = redirectContext.Redirect(attributes, response);
			}
		}

		/// <summary>
		/// Opens input and output channels on the established network, clears the output queue
		/// and adds any recovered messages.
		/// </summary>
		private void OpenChannels()
		{
			// The connection-phase timeouts cover only the handshake. Once established, reads and
			// writes wait indefinitely.
			NetworkChannel.SetReadTimeout(System.Threading.Timeout.Infinite);
			NetworkChannel.SetWriteTimeout(System.Threading.Timeout.Infinite);
			// Cleared so an acknowledgement from an earlier connection cannot end a later close
			// wait early.
			serverClosed.Reset();
			var details = connectionDetails.ServerDetails;

			// purge the queue and resend those that have not been acknowledged.
			var clientId = Guid.NewGuid();
			// Bounded to OutboundQueueSize, so adding to a full queue blocks.
			var queue = new BlockingCollection<IMessage>(details.OutboundQueueSize);
			// After a recovered reconnection, copying starts at RecoverySequence - 1, so 10 gives
			// 9. Any other response, including reconnection with loss, starts at 0.
			var start = LastResponse.ResponseCode == ResponseCode.RECONNECTED
				? LastResponse.RecoverySequence - 1
				: 0;
			messageRecovery.CopyOutboundMessagesTo(queue, start);

			// Configure output flow control
			flowControl = flowControlBuilder
				.With(new MessageQueueFlowMeasurement(queue)).Build();
			flowControl.BeginLogging();

			outboundChannel = new OutboundChannel(
				Observer.Create<IMessage>(message => { }, exception => onError?.Invoke(exception, true),
					flowControl.EndLogging),
				NetworkChannel, protocol, queue, clientId);

			// Any inbound failure sets serverClosed, so a pending close wait can finish.
			// EndOfStreamException is reported as a null exception. Nothing is reported once Close
			// has been requested.
			inboundChannel = new InboundChannel(
				Observer.Create<IMessage>(message => { }, exception =>
				{
					serverClosed.Set();
					if (!closeRequested)
					{
						onError?.Invoke(exception is System.IO.EndOfStreamException ? null : exception, true);
					}
				}), NetworkChannel, protocol, clientId, this);
		}
		/// <summary>
		/// The action to call when we receive an abort message.
		/// </summary>
		private Action onAbort;

		/// <summary>
		/// The action to call when messages are received.
		/// </summary>
		private Action<IMessage> onMessage;

		/// <summary>
		/// The action to call when the socket handler is closed.
		/// </summary>
		private Action<Exception, bool> onError;
		/// <summary>
		/// Synchronises access to the reader
		/// </summary>
		private readonly object inboundGate = new object();

		/// <summary>
		/// Used for sequencing delivery.
		/// </summary>
		private readonly object deliveryTurn = new object();

		/// <summary>
		/// The last ticket number that was issued.
		/// </summary>
		private long lastTicket;

		/// <summary>
		/// The sequence number of the last message that was delivered to the handler.
		/// </summary>
		private long lastDelivered;

		/// <summary>
		/// Gets or sets the close timeout.
		/// </summary>
		/// <value>
		/// The close timeout.
		/// </value>
		public TimeSpan CloseTimeout { get; set; } = TimeSpan.FromSeconds(1);

		/// <summary>
		/// Is the client disposed?
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Is the server responsible for closing?
		/// </summary>
		private volatile bool closeRequested;

		/// <summary>
		/// Used to wait for the server to acknowledge our close request.
		/// </summary>
		private readonly ManualResetEventSlim serverClosed = new ManualResetEventSlim();

		/// <summary>
		/// Deals with next and previous message when trying to identify a message.
		/// </summary>
		private readonly IMessageParser messageParser;

		/// <summary>
		/// Handle any incoming messages.
		/// </summary>
		/// <param name="buffer">
		/// The buffer holding the messages.
		/// </param>
		/// <param name="cancellationToken">Used to abort processing.</param>
		public void HandleBufferMessage(ByteBuffer buffer, CancellationToken cancellationToken)
		{
			try
			{
				var type = buffer.Get();
				// After Close, inbound messages are dropped. Only an ABORT counts, as the server's
				// acknowledgement of the close.
				if (closeRequested)
				{
					if (MessageTypeConverter.FromByte(type) == MessageType.ABORT)
					{
						serverClosed.Set();
					}
					return;
				}

				IMessage message;
				long ticket;
				// Parsing, counting and ticket issue happen together so ticket order matches the
				// inbound count. CloseSocket disposes the inbound channel under the same lock, so
				// disposal never interleaves with a parse.
				lock (inboundGate) // lock to allow sequence numbers to be recorded in order
				{
					// Checked inside the lock so a cancelled message is neither parsed nor
					// counted.
					if (cancellationToken.IsCancellationRequested)
					{
						// Reconnect is in progress, there's nothing else to do
						return;
					}

					message = messageParser.ParseMessage(type, buffer);
					messageRecovery.IncrementInboundMessageCount();
					// Tickets start at 1 and lastDelivered at 0, so the first message is delivered
					// without waiting.
					ticket = ++lastTicket;
				}

				lock (deliveryTurn)
				{
					// Handlers run in ticket order. Ticket 5 waits until ticket 4 has been
					// delivered, even if its own thread parsed first.
					while (lastDelivered != ticket - 1)
					{
						Monitor.Wait(deliveryTurn);
					}
				}

				try
				{
					if (message.Type == MessageType.ABORT)
					{
						onAbort?.Invoke();
					}
					else
					{
						onMessage?.Invoke(message);
					}
				}
				finally
				{
					// Done in finally so a throwing handler still advances lastDelivered;
					// otherwise every later ticket would wait forever. PulseAll is needed because
					// only the waiter holding the next ticket can proceed.
					lock (deliveryTurn)
					{
						lastDelivered = ticket;
						Monitor.PulseAll(deliveryTurn);
					}
				}
			}
			catch (Exception e)
			{
				// Every failure, including one thrown by a handler, surfaces with this text and
				// without the original exception attached.
				throw new DiffusionAPIException("Message not recognised: " + e.Message);
			}
		}

		/// <summary>
		/// Write a message to the socket.
		/// </summary>
		/// <param name="message">
		/// The message to send.
		/// </param>
		public void Send(IMessage message)
		{
			try
			{
				// If Apply throws, the message is neither recorded nor queued.
				flowControl.Apply();
				// Recorded even when no outbound channel exists, so OpenChannels can resend it
				// after a reconnection.
				messageRecovery.AddOutboundMessage(message);
				outboundChannel?.AddMessage(message);
			}
			catch (Exception e)
			{
				// Fatal exceptions propagate. Others are reported with false, unlike channel
				// failures, which pass true.
				if (e.IsFatal()) throw;
				onError?.Invoke(e, false);
			}
		}

		/// <summary>
		/// Close the socket if it is open.
		/// </summary>
		private void CloseSocket()
		{
			// Returns early when nothing is open, so repeated calls are harmless.
			if (NetworkChannel == null) return;

			try
			{
				// If the server initiated the close, close the output channel ourselves. First
				// check that the input channel is still open to avoid reporting errors.
				if (closeRequested && inboundChannel != null)
				{
					// The wait gets whatever remains of CloseTimeout after the outbound channel is
					// disposed. With 1 s allowed and 300 ms spent, it waits 700 ms; an overrun
					// waits zero.
					var stopwatch = Stopwatch.StartNew();
					outboundChannel?.SafeDispose();
					outboundChannel = null;

					var timeout = CloseTimeout - stopwatch.Elapsed;
					if (!serverClosed.Wait(timeout > TimeSpan.Zero ? timeout : TimeSpan.Zero))
					{
						LOG.Debug("The server did not acknowledge the close request within {0}.", CloseTimeout);
					}
				}

				lock (inboundGate)
				{
					inboundChannel?.SafeDispose();
				}
			}
			finally
			{
				outboundChannel?.SafeDispose();
				NetworkChannel.SafeDispose();

				// Cleared so a later Send skips the channel and a later CloseSocket returns early.
				NetworkChannel = null;
				inboundChannel = null;
				outboundChannel = null;
			}
		}

		/// <summary>
		/// Notify the socket handler that a timeout occurred during a read.
		/// </summary>
		public void NotifyTimeout()
		{
			// The socket is closed before the error is reported, so the handler sees the
			// connection already down.
			CloseSocket();
			onError?.Invoke(
				new TimeoutException(
					"The connection timed out."), true);
		}

		/// <summary>
		/// Close gracefully with the server.
		/// </summary>
		public void Close()
		{
			// Set before the close request is sent, so inbound handling at once starts dropping
			// messages and suppressing errors.
			closeRequested = true;
			try
			{
				// Queued messages are discarded so the close request is the last thing written.
				outboundChannel?.DropQueueAndSendLast(CloseRequestMessage.INSTANCE);
			}
			catch (Exception e) when(!e.IsFatal())
			{
				// The connection is disposed below regardless.
			}
			finally
			{
				if (InboundChannel.RunsHandlersOf(this))
				{
					// We can't dispose until the callbacks complete, otherwise we'll deadlock.
					var disposerThread = new Thread(() => this.SafeDispose())
					{
						IsBackground = true,
						Name = "Diffusion.Client.Close"
					};
					disposerThread.Start();
				}
				else
				{
					Dispose();
				}
			}
		}

		/// <summary>
		/// Perform an orderly termination of the current session.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		private void Dispose(bool disposing)
		{
			if (disposed)
			{
				return;
			}

			if (disposing)
			{
				// The socket is closed only on an explicit Dispose, never from the finalizer.
				CloseSocket();
				GC.SuppressFinalize(this);
			}

			disposed = true;
		}
	}
}
