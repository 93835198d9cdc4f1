/*
 * Splits a buffer of received bytes into complete WebSocket frames and passes each text or binary
 * payload, unmasked, to the connection's HandleBufferMessage. Unpack works one frame at a time: it
 * reads the header, checks that the length field, mask and payload are all present, then lets
 * GetMessageLength decode and bound the length and GetSingleMessageBuffer extract the payload. An
 * incomplete frame ends the loop and is kept by rewinding to its first byte and compacting, so the
 * caller can append more bytes and call again. When every byte has been consumed the buffer is
 * cleared instead.
 */
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.Connectors;
using EvteNex.DiffusionCore.Connection.Connectors.ExternalClient;
using EvteNex.DiffusionCore.Exceptions;

namespace EvteNex.DiffusionCore.BufferUnpacker
{
    internal class WebSocketMessageBufferUnpacker
    {
        public void Unpack(ByteBuffer buffer, IClientConnection connectionHandler, int maxMessageSize)
        {
            // An empty buffer is simply reset so the next read starts at the front.
            if (!buffer.HasRemaining)
            {
                buffer.Clear();
                return;
            }

            int previousPosition = 0;

            bool restoreOriginalPosition;
            bool finished;
            do
            {
                restoreOriginalPosition = true;
                finished = true;
                // Saved so that an incomplete frame can be rewound to its first byte.
                previousPosition = buffer.Position;

                byte firstByte = buffer.Get();

                // The high nibble holds FIN and the reserved bits and the low nibble is the
                // opcode, e.g. 0x82 gives flags 0x80 and opcode 2 (binary).
                byte flagsByte = (byte)(firstByte & 0xf0);
                byte opcode = (byte)(firstByte & 0x0f);

                // Continuation frames are not handled, so a frame without FIN is rejected.
                if ((flagsByte & WebSocketConstants.FIN_FLAG) == 0)
                {
                    throw new DiffusionAPIException(string.Format("Unexpected fragmented frame, frameByte={0}", firstByte));
                }

                if (buffer.Remaining >= 2)
                {
                    byte secondByte = buffer.Get();
                    // The low seven bits are either the length itself or 126/127, meaning a 2- or
                    // 8-byte extended length follows; e.g. 0xFE sets the mask flag with 0x7E, so 4
                    // + 2 = 6 more bytes are needed.
                    byte payloadLengthSize = (byte)(WebSocketConstants.PAYLOAD_LENGTH_SIZE8 & secondByte);
                    bool hasMask = false;
                    int requiredLength = 0;

                    if ((secondByte & WebSocketConstants.HAS_MASK_FLAG) == WebSocketConstants.HAS_MASK_FLAG)
                    {
                        hasMask = true;
                        requiredLength += WebSocketConstants.MASK_SIZE;
                    }

                    if (payloadLengthSize == WebSocketConstants.PAYLOAD_LENGTH_SIZE2)
                    {
                        requiredLength += 2;
                    }
                    else if (payloadLengthSize == WebSocketConstants.PAYLOAD_LENGTH_SIZE8)
                    {
                        requiredLength += 8;
                    }

                    if (buffer.Remaining >= requiredLength)
                    {
                        // The length is read before the mask because the extended length comes
                        // first in the header.
                        int messageLength = GetMessageLength(buffer, payloadLengthSize, maxMessageSize);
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

                        if (buffer.Remaining >= messageLength)
                        {
                            ByteBuffer singleMessageBuffer = GetSingleMessageBuffer(buffer, 
                                                                                    hasMask, 
                                                                                    messageLength, 
                                                                                    mask);

                            switch (opcode)
                            {
                                case WebSocketConstants.TEXT_FRAME_OPCODE:
                                case WebSocketConstants.BINARY_FRAME_OPCODE:
                                    connectionHandler.HandleBufferMessage(singleMessageBuffer);
                                    break;
                                // Control frames are consumed and dropped: no reply is sent and a
                                // close frame does not stop the loop.
                                case WebSocketConstants.CLOSE_OPCODE:
                                case WebSocketConstants.PING_OPCODE:
                                case WebSocketConstants.PONG_OPCODE:
                                    break;
                                default:
                                    throw new DiffusionAPIException(string.Format("Unexpected flags and opcode {0}", firstByte));
                            }

                            restoreOriginalPosition = false;
                            // Loop again only while bytes remain after this frame.
                            finished = !buffer.HasRemaining;
                        }
                    }
                }
            } while (!finished);

            // True only when the last frame tried was incomplete, so its bytes are kept for the
            // next call.
            if (restoreOriginalPosition)
            {
                buffer.Position = previousPosition;
                buffer.Compact();
            }
            else
            {
                buffer.Clear();
            }

        }

        /// <summary>
        /// Wraps the next messageLength bytes in a new ByteBuffer, moves the source position past
        /// them and, if masked, XORs byte i with mask[i % 4], e.g. the fifth byte uses mask[0]
        /// again.
        /// </summary>
        private static ByteBuffer GetSingleMessageBuffer(ByteBuffer buffer, bool hasMask, int
            messageLength, byte[] mask)
        {
            ByteBuffer unmaskedBuffer = new ByteBuffer(buffer, messageLength);
            buffer.Position = buffer.Position + messageLength;

            if (hasMask)
            {
                int index = 0;

                for (int i = 0; i < messageLength; i++)
                {
                    byte data = unmaskedBuffer.Get();
                    data ^= mask[index++ % WebSocketConstants.MASK_SIZE];
                    // Get advanced the position, so it is set back to i before the unmasked byte
                    // overwrites the masked one.
                    unmaskedBuffer.Position = i;
                    unmaskedBuffer.Put(data);
                }
            }

            return unmaskedBuffer;
        }

        /// <summary>
        /// Decodes the 7-bit, 16-bit or 64-bit length and rejects any size equal to or above
        /// maximumLength, which also keeps the int cast from overflowing.
        /// </summary>
        private static int GetMessageLength(ByteBuffer buffer,
                                            byte payloadLengthSize,
                                            int maximumLength)
        {
            long size;

            if (payloadLengthSize == WebSocketConstants.PAYLOAD_LENGTH_SIZE2)
            {
                // Masking with 0xffff reads the short as unsigned, e.g. bytes FF FF give -1 and
                // become 65535.
                size = buffer.GetInt16() & 0xffff;
            }
            else if (payloadLengthSize == WebSocketConstants.PAYLOAD_LENGTH_SIZE8)
            {
                size = buffer.GetInt64();

                // A 64-bit length with its top bit set reads as negative and is refused.
                if (size < 0)
                {
                    throw new DiffusionAPIException("Invalid length.");
                }
            }
            else
            {
                size = payloadLengthSize;
            }

            if (size >= maximumLength)
            {
                throw new DiffusionAPIException(string.Format("WebSocket data frame [{0}] too large for message size [{1}].",
                                                size, maximumLength));
            }

            return (int) size;
        }
    }
}
