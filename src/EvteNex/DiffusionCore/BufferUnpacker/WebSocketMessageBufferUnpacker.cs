using System;
using System.Threading;
using EvteNex.DiffusionCore.Connection.Connectors.ExternalClient;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Exceptions;
using EvteNex.DiffusionCore.Connection.Connectors;

namespace EvteNex.DiffusionCore.BufferUnpacker
{
	/// <summary>
	/// Handles the unpacking of messages and exchanging of data between scheduler thread and networking phase for data serialization.
	/// </summary>
	internal class WebSocketMessageBufferUnpacker
	{
		/// <summary>
		/// Unpack messages from a websocket buffer. NOTE: we don't handle fragmentation in this method.
		/// If this happens we close the connection with a bad message.
		/// </summary>
		/// <param name="buffer">buffer data to unpack.</param>
		/// <param name="connectionHandler">The handler to delegate message handling to.</param>
		/// <param name="maxMessageSize">The maximum message size.</param>
		/// <param name="cancellationToken">Used to abort processing.</param>
		public void Unpack(ByteBuffer buffer, IClientConnection connectionHandler, int maxMessageSize, CancellationToken cancellationToken)
		{
			// An empty buffer is cleared and nothing is read.
			if (!buffer.HasRemaining)
			{
				buffer.Clear();
				return;
			}
			bool done;
			bool allDataProcessed;
			int messageIndex;
			do
			{
				done = true;
				allDataProcessed = true;
				// Remembers where the frame starts so an incomplete frame can be rewound and kept
				// for the next read.
				messageIndex = buffer.Position;
				var frameByte = buffer.Get();
				var finFunctionFlags = (byte) (frameByte & 0xF0);
				var opCode = (byte) (frameByte & 0x0F);
				// Non-final frames are rejected because fragments are never reassembled.
				if ((finFunctionFlags & WebSocketConstants.FIN_FLAG) == 0)
				{
					throw new DiffusionAPIException(
						String.Format("Unexpected fragmented frame, frameByte={0}", frameByte));
				}

				if (buffer.Remaining >= 2)
				{
					var secondByte = buffer.Get();
					var payloadLengthSize =
						(byte) (secondByte & ~WebSocketConstants.HAS_MASK_FLAG);

					bool hasMask = false;
					// Counts only the mask and extended-length bytes still to read, not the
					// payload. A masked frame with marker 126 needs 4 + 2 = 6.
					int requiredLength = 0;
					if ((secondByte & WebSocketConstants.HAS_MASK_FLAG) ==
					    WebSocketConstants.HAS_MASK_FLAG)
					{
						hasMask = true;
						requiredLength += WebSocketConstants.MASK_SIZE;
					}
					if (payloadLengthSize == WebSocketConstants.PAYLOAD_LENGTH_SIZE_2)
					{
						requiredLength += sizeof (short);
					}
					else if (payloadLengthSize == WebSocketConstants.PAYLOAD_LENGTH_SIZE_8)
					{
						requiredLength += sizeof (long);
					}
					if (buffer.Remaining >= requiredLength)
					{
						var messageLength =
							GetMessageLength(buffer, payloadLengthSize, maxMessageSize);
						byte[] mask;
						if (hasMask)
						{
							mask = new byte[WebSocketConstants.MASK_SIZE];
							buffer.Get(mask, 0, mask.Length);
						}
						else
						{
							mask = null;
						}

						// When the payload is not all present, done stays true and the loop ends.
						if (buffer.Remaining >= messageLength)
						{
							var messageBuffer =
								GetSingleMessageBuffer(buffer, hasMask, messageLength, mask);

							switch (opCode)
							{
								case WebSocketConstants.TEXT_FRAME_OPCODE:
								case WebSocketConstants.BINARY_FRAME_OPCODE:
								{
									connectionHandler.HandleBufferMessage(messageBuffer,
										cancellationToken);
									break;
								}
								// Control frames are consumed and ignored; no reply is sent.
								case WebSocketConstants.PING_OPCODE:
								case WebSocketConstants.PONG_OPCODE:
								case WebSocketConstants.CLOSE_OPCODE:
									break;
								default:
									throw new DiffusionAPIException(
										string.Format("Unexpected flags and opcode {0}",
											frameByte));
							}
							done = false;
							allDataProcessed = !buffer.HasRemaining;
						}
					}
				}
			} while (!allDataProcessed);

			// done means the last frame was incomplete, so the buffer rewinds to its start and
			// compacts. Otherwise every byte was consumed and the buffer is cleared.
			if (done)
			{
				buffer.Position = messageIndex;
				buffer.Compact();
			}
			else
			{
				buffer.Clear();
			}
		}

		/// <summary>
		/// Gets the message length from buffer.
		/// </summary>
		/// <param name="buffer">buffer data to unpack.</param>
		/// <param name="payloadLengthSize">Length of the payload.</param>
		/// <param name="maximumLength">Maximum message size.</param>
		/// <returns>
		/// the message length.
		/// </returns>
		private static int GetMessageLength(ByteBuffer buffer, byte payloadLengthSize, int maximumLength)
		{
			long length;
			if (payloadLengthSize == WebSocketConstants.PAYLOAD_LENGTH_SIZE_2)
			{
				// Masked to read the length as unsigned, so 0xFFFF gives 65535, not -1.
				length = buffer.GetInt16() & 0xffff;
			}
			else if (payloadLengthSize == WebSocketConstants.PAYLOAD_LENGTH_SIZE_8)
			{
				length = buffer.GetInt64();
				if (length < 0)
				{
					throw new DiffusionAPIException("Invalid length.");
				}
			}
			else
			{
				length = payloadLengthSize;
			}

			// A length equal to the maximum is also rejected. This keeps the cast below within int
			// range.
			if (length >= maximumLength)
			{
				throw new DiffusionAPIException(string.Format("WebSocket data frame [{0}] too large for message size [{1}].", length, maximumLength));
			}

			return (int) length;
		}

		/// <summary>
		/// Gets the single message buffer.
		/// </summary>
		/// <param name="buffer">buffer data to unpack.</param>
		/// <param name="hasMask">If set to <c>true</c> the message has a mask.</param>
		/// <param name="messageLength">message length.</param>
		/// <param name="mask">The mask to apply to parts of the message.</param>
		/// <returns>
		/// The buffer of the message.
		/// </returns>
		private static ByteBuffer GetSingleMessageBuffer(ByteBuffer buffer, bool hasMask, int messageLength, byte[] mask)
		{
			var messageBuffer = new ByteBuffer(buffer, messageLength);
			// Advances the source past the payload so the next frame is read from the right place.
			buffer.Position = buffer.Position + messageLength;

			if (hasMask)
			{
				int maskIndex = 0;
				for (int i = 0; i < messageLength; i++)
				{
					var messageByte = messageBuffer.Get();
					// Byte i is unmasked with mask[i % 4], so byte 5 uses mask[1]. Position is
					// reset to i so Put overwrites the byte in place.
					messageByte ^= mask[maskIndex++ % WebSocketConstants.MASK_SIZE];
					messageBuffer.Position = i;
					messageBuffer.Put(messageByte);
				}
				// Rewinds so the unmasked message is read from its first byte.
				messageBuffer.Position = 0;
			}
			return messageBuffer;
		}
	}
}
