/*
 * Sends messages on a dedicated background thread and keeps each written message in a recovery
 * buffer. Open swaps in a new queue that first replays buffered messages from the server's
 * recovery point, then drains newly queued messages through the write callback, calling the flush
 * callback whenever the queue runs empty. Close and every reopen retire the old queue with its
 * errors suppressed, while the recovery buffer outlives the queues until ResetSequence clears it.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using EvteNex.ClientInterface.Connection.Response;
using EvteNex.ClientInterface.FlowControl;
using EvteNex.ClientInterface.Messaging;
using EvteNex.DiffusionCore.ExtensionMethods;

namespace EvteNex.ClientInterface.Core.Connection.Connectors
{
	internal sealed class OutboundChannel
	{
		private ThreadedOutboundQueue threadedQueue;
		private readonly RecoveryBuffer recoveryBuffer;
		private readonly IFlowControlBuilder flowControlBuilder;

		/// <summary>
		/// Reports the buffer's start sequence and not its current one.
		/// </summary>
		public int Sequence => recoveryBuffer.StartSequence;

		public OutboundChannel(
			IFlowControlBuilder flowControlBuilder,
			int recoveryBufferSize)
		{
			this.flowControlBuilder = flowControlBuilder;
			recoveryBuffer = new RecoveryBuffer(recoveryBufferSize);
		}

		public void Open(
			int messageQueueSize,
			Action<IMessage> onMessageWrite,
			Action onMessageFlush,
			Action<Exception> onError,
			ConnectionResponse lastResponse)
		{
			// After RECONNECTED, the server's recovery sequence minus one is where the replay
			// starts, so 8 gives 7; any other response replays from 0.
			var serverSequence =
				lastResponse.Code == ResponseCode.RECONNECTED
					? lastResponse.RecoverySequence - 1
					: 0;

			// The new queue is fully built before the atomic swap, so QueueMessage reaches either
			// the old queue or a started new one.
			var oldQueue = Interlocked.Exchange(
				ref threadedQueue,
				new ThreadedOutboundQueue(
					messageQueueSize,
					recoveryBuffer,
					serverSequence,
					flowControlBuilder,
					message =>
					{
						// The message is buffered before it is written, so it stays recoverable
						// even if the write throws.
						recoveryBuffer.Add(message);
						onMessageWrite.Invoke(message);
					},
					onMessageFlush,
					onError));

			if (oldQueue != null)
			{
				// Errors are suppressed first so that the old thread's shutdown interruption is
				// not reported through onError.
				oldQueue.SuppressErrors();
				oldQueue.SafeDispose();
			}
		}

		public void ResetSequence()
		{
			recoveryBuffer.Clear();
		}

		public void QueueMessage(IMessage message)
		{
			// With no open queue, the message is dropped without an error.
			threadedQueue?.Queue(message);
		}

		public void Close()
		{
			var oldQueue = Interlocked.Exchange(ref threadedQueue, null);
			if (oldQueue != null)
			{
				oldQueue.SuppressErrors();
				oldQueue.SafeDispose();
			}
		}

		private sealed class ThreadedOutboundQueue : IDisposable
		{
			/// <summary>
			/// Starts at -1 so that the first thread is named #0.
			/// </summary>
			private static int CHANNEL_ID = -1;
			private static readonly int FLUSH_TIMEOUT = 1000;

			private readonly BlockingCollection<IMessage> outboundQueue;

			private readonly IFlowControl flowControl;

			private readonly Thread outboundThread;

			private readonly AutoResetEvent closingEvent;
			private readonly Action<IMessage> onMessageWrite;
			private readonly Action onMessageFlush;
			private readonly Action<Exception> onError;

			private volatile bool suppressErrors;

			public ThreadedOutboundQueue(
				int messageQueueSize,
				RecoveryBuffer recoveryBuffer,
				int recoverySequence,
				IFlowControlBuilder flowControlBuilder,
				Action<IMessage> onMessageWrite,
				Action onMessageFlush,
				Action<Exception> onError)
			{
				this.onMessageWrite = onMessageWrite;
				this.onMessageFlush = onMessageFlush;
				this.onError = onError;

				closingEvent = new AutoResetEvent(false);

				// Replayed messages are added before the thread starts, so they are written ahead
				// of anything queued later.
				outboundQueue = new BlockingCollection<IMessage>(messageQueueSize);
				foreach (var message in recoveryBuffer.GetMessages(recoverySequence))
				{
					outboundQueue.Add(message);
				}

				flowControl = flowControlBuilder
					.With(new MessageQueueFlowMeasurement(outboundQueue))
					.Build();

				outboundThread = new Thread(OutboundLoop)
				{
					IsBackground = true,
					Name = "Diffusion.OutboundChannel#" + GetNextChannelId()
				};
				outboundThread.Start();
			}

			private static int GetNextChannelId()
			{
				return Interlocked.Increment(ref CHANNEL_ID);
			}

			public void Queue(IMessage message)
			{
				flowControl.Apply();

				// TryAdd does not wait: a full queue fails at once, and the exception message
				// gives the capacity.
				if (!outboundQueue.TryAdd(message))
				{
					throw new MessageQueueLimitException(
						"Failed to queue message! Queue limit of " +
						outboundQueue.BoundedCapacity + " reached.");
				}
			}

			public void SuppressErrors()
			{
				suppressErrors = true;
			}

			public void Dispose()
			{
				outboundQueue.CompleteAdding();

				// Waits up to one second for the loop to drain and signal; if it does not, the
				// thread is interrupted, which ends its blocking wait with an exception.
				if (!closingEvent.WaitOne(FLUSH_TIMEOUT))
				{
					outboundThread.Interrupt();
				}
			}

			private void OutboundLoop()
			{
				try
				{
					while (!outboundQueue.IsCompleted)
					{
						// A failed TryTake means the queue is empty, so pending output is flushed
						// once before the loop blocks for the next message.
						if (!outboundQueue.TryTake(out var message))
						{
							onMessageFlush();

							try
							{
								message = outboundQueue.Take();
							}
							catch (InvalidOperationException)
							{
								break;
							}
						}

						onMessageWrite(message);
					}
				}
				catch (Exception exception)
				{
					if (!suppressErrors)
					{
						onError(exception);
					}
				}
				finally
				{
					// Signalled however the loop ends, so Dispose never waits longer than its
					// timeout.
					closingEvent.Set();
				}
			}
		}
	}

	internal sealed class MessageQueueLimitException : Exception
	{
		public MessageQueueLimitException(string message) : base(message) { }
	}
}
