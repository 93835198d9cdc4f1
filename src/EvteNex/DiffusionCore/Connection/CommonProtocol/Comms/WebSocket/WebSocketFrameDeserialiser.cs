/*
 * Unwraps one unmasked, unfragmented WebSocket frame from a buffer, passes text or binary payloads
 * to a delegate deserialiser and discards close, ping and pong frames. DoRead consumes the frame
 * byte, the length byte and any extended length, then checks the mask bit. It returns
 * InsufficientData if the payload has not fully arrived; otherwise it moves the outer buffer past
 * the payload and dispatches on the low four opcode bits. Frames without the final flag, masked
 * frames, lengths over the configured maximum and unknown opcodes all throw
 * DeserialisationException.
 */
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialisation;
using EvteNex.DiffusionCore.Connection.Connectors.ExternalClient;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Comms.WebSocket
{
    internal class WebSocketFrameDeserialiser<T> : AbstractByteBufferDeserialiser<T>
    {
        private const byte MASK_FLAG = 0x80;

        private readonly IByteBufferDeserialiser<T> theDelegate;
        private readonly int theMaximumMessageSize;

        public WebSocketFrameDeserialiser(
            IByteBufferDeserialiser<T> delegateSerialiser,
            int maximumMessageSize)
        {
            theDelegate = delegateSerialiser;
            theMaximumMessageSize = maximumMessageSize;
        }

        protected override IDeserialised<T> DoRead(ByteBuffer buffer)
        {
            byte frameByte = buffer.Get();
            if ((frameByte & WebSocketConstants.FIN_FLAG) == 0)
            {
                throw new DeserialisationException(
                    "Unexpected fragmented frame, frame byte=" + frameByte);
            }

            byte lengthByte = buffer.Get();
            
            // The low seven bits of the length byte are either the length itself or a marker for a
            // 16-bit or 64-bit length that follows; the top bit is the mask flag, which is checked
            // next.
            int messageLength = ReadMessageLength(
                buffer, 
                unchecked((byte)(lengthByte & 0x7F)));

            byte[] mask = ReadMask(buffer, lengthByte);

            // wait for all data to be available in buffer
            if (buffer.Remaining < messageLength)
            {
                return InsufficientData();
            }   
            
            // The payload view goes to the delegate while the outer buffer's position is advanced
            // separately, so the next frame starts right after this payload whatever the delegate
            // reads.
            ByteBuffer dataBuffer = new ByteBuffer(buffer)
            {
                Limit = messageLength
            };

            // advance the buffer position past the message
            buffer.Position += messageLength;    

            if (mask != null)
            {
                ApplyMask(dataBuffer, mask);
            }

            // Text and binary frames are treated alike; the delegate alone decides how to read the
            // bytes.
            switch (frameByte & 0x0F)
            {
                case WebSocketConstants.TEXT_DATA_FRAME:
                case WebSocketConstants.BINARY_DATA_FRAME:
                    return theDelegate.Read(dataBuffer);
                case WebSocketConstants.CLOSE_FRAME:
                case WebSocketConstants.PING_FRAME:
                case WebSocketConstants.PONG_FRAME:
                    // discard any of these frames that are received
                    return Discarded();
                default:
                    throw new DeserialisationException(
                        string.Format("Unexpected flags and opcode {0}", frameByte));
            }
        }

        /// <summary>
        /// Read the length of the message from the buffer.
        /// </summary>
        /// <param name="buffer">The buffer containing the message.
        /// </param>
        /// <param name="lengthLength">The length of the length field
        /// embedded in the mask byte.
        /// </param>
        /// <returns>The length of the message.</returns>
        int ReadMessageLength(ByteBuffer buffer, byte lengthLength)
        {
            long length;
            if (lengthLength == WebSocketConstants.PAYLOAD_LENGTH_SIZE2)
            {
                // The 16-bit length is read as a signed value, so masking with 0xFFFF restores the
                // unsigned value; e.g. bytes FF FF read as -1 become 65535.
                length = (uint)buffer.GetInt16() & 0x0000FFFF;
            }
            else if (lengthLength == WebSocketConstants.PAYLOAD_LENGTH_SIZE8)
            {
                length = buffer.GetInt64();
                if (length < 0)
                {
                    throw new DeserialisationException("Invalid length.");
                }
            }
            else
            {
                length = lengthLength;
            }

            // Every accepted length is at most the int maximum message size, so the cast below
            // cannot overflow; e.g. with a maximum of 4096, a 16-bit length of 4097 throws here.
            if (length > theMaximumMessageSize)
            {
                throw new DeserialisationException(
                    string.Format(
                        "WebSocket data frame [{0}] too large for max message size [{1}].",
                        length, theMaximumMessageSize));
            }

            return (int)length;
        }

        private byte[] ReadMask(ByteBuffer buffer, byte lengthAndMask)
        {
            if ((lengthAndMask & MASK_FLAG) != 0)
            {
                throw new DeserialisationException(
                    "Received masked message from server.");
            }
            return null;
        }

        private static void ApplyMask(ByteBuffer buffer, byte[] mask)
        {
            byte[] bytes = buffer.Bytes;
            int start = buffer.Position, end = buffer.Limit, j = 0;

            for (int i = start; i < end; i++)
            {
                bytes[i] ^= mask[j];
                j = (j + 1) & 3;
            }
        }
    }
}
