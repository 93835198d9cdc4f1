using System;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.CommonProtocol.Comms.Connection.Response;
using EvteNex.DiffusionCore.Connection.Common.IO.Serialization;
using EvteNex.DiffusionCore.Connection.Connectors.ExternalClient;

namespace EvteNex.DiffusionCore.Connection.CommonProtocol.Comms.WebSocket
{
    /// <summary>
    /// Provides deserialization for WebSocket frame.
    /// </summary>
    class WebSocketFrameDeserializer<T> : AbstractByteBufferDeserializer<T>
    {
        /// <summary>
        /// A frame from the server must have this bit clear; ReadMask rejects any frame where it is
        /// set.
        /// </summary>
        private const byte MASK_FLAG = 128;

        private readonly IByteBufferDeserializer<T> theDelegate;
        private readonly int theMaximumMessageSize;

        /// <param name="delegateSerializer">delegated serializer</param>
        /// <param name="maximumMessageSize">The maximum message size in bytes</param>
        public WebSocketFrameDeserializer(IByteBufferDeserializer<T> delegateSerializer, int maximumMessageSize)
        {
            theDelegate = delegateSerializer;
            theMaximumMessageSize = maximumMessageSize;
        }

        /// <summary>
        /// Performs deserialization of byte buffer for WebSocket frame
        /// </summary>
        /// <param name="buffer">The byte buffer to be deserialized</param>
        /// <returns>Deserialized value</returns>
        protected override IDeserialized<T> DoRead(ByteBuffer buffer)
        {
            // The header is read straight from the buffer without checking how much is left, so a
            // frame whose header is split across reads depends on how the base class handles a
            // short read.
            var finFlagsByte = buffer.Get();
            if ((finFlagsByte & WebSocketConstants.FIN_FLAG) == 0) // Fragment flag
            {
                throw new DeserializationException($"Unexpected fragmented frame, frame byte={finFlagsByte}");
            }

            // Finished byte arrived
            // next one is masked byte
            var maskedByte = buffer.Get();

            // Mask is most significant bit of maskedByte
            var msgLength = ReadMessageLength(buffer, (byte) (0x7F & maskedByte));
            // The mask flag is checked only after the extended length has been read, so a masked
            // frame still consumes those bytes before it is rejected.
            var mask = ReadMask(buffer, maskedByte);

            // If the payload has not fully arrived, the result is insufficient data. The header
            // bytes have already been consumed at this point.
            if (buffer.Remaining < msgLength)
            {
                return InsufficientData();
            }

            // Make a slice of our buffer
            var lvDeserialized = new ByteBuffer(buffer)
            {
                Limit = msgLength
            };

            // "skip" over this buffer
            buffer.Position += msgLength;
            // Because ReadMask never returns a mask, this branch is reached only if ReadMask
            // changes.
            if (mask != null)
            {
                ApplyMask(lvDeserialized, mask);
            }

            // The opcode is the low four bits of the first byte. Opcodes 1 and 2 carry data and go
            // to the delegate. Opcodes 8, 9 and 10 are control frames and are dropped. Any other
            // opcode, including continuation 0, throws.
            var opCode = finFlagsByte & 15;
            switch (opCode)
            {
                case 1:
                case 2:
                    return theDelegate.Read(lvDeserialized);
                case 8:
                case 9:
                case 10:
                    return Discarded();
                default:
                    throw new DeserializationException(string.Format("Unexpected flags and opcode {0}", finFlagsByte));
            }
        }

        /// <summary>
        /// Reads length of message from byte buffer
        /// </summary>
        /// <param name="buffer">byte buffer</param>
        /// <param name="lengthLength">payload length field of the frame</param>
        /// <returns>The message length</returns>
        private int ReadMessageLength(ByteBuffer buffer, byte lengthLength)
        {
            // If length > max and we are reading this data onto a buffer
            // Give a sensible error
            long len;
            if (lengthLength == WebSocketConstants.PAYLOAD_LENGTH_SIZE2)
            {
                // The mask turns the signed 16-bit read into an unsigned one, so 0xFFFF gives
                // 65535 rather than -1.
                len = buffer.GetInt16() & UInt16.MaxValue;
            }
            else if (lengthLength == WebSocketConstants.PAYLOAD_LENGTH_SIZE8)
            {
                len = buffer.GetInt64();
                // A 64-bit length with the top bit set reads as negative and would get past the
                // size check, so it is rejected here.
                if (len < 0)
                {
                    // negative value not allowed
                    throw new DeserializationException("Invalid length.");
                }
            }
            else
            {
                len = lengthLength;
            }

            // This check also keeps the cast below within int range, because theMaximumMessageSize
            // is an int.
            if (len > theMaximumMessageSize)
            {
                throw new DeserializationException(string.Format("WebSocket data frame [{0}] too large for max message size [{1}].", len, theMaximumMessageSize));
            }
            return (int) len;
        }

        /// <summary>
        /// Reads mask - not supposed to already have data for a mask
        /// </summary>
        /// <param name="buffer">The byte buffer</param>
        /// <param name="lengthAndMask">byte holding the mask flag and the payload length</param>
        /// <returns>mask</returns>
        private byte[] ReadMask(ByteBuffer buffer, byte lengthAndMask)
        {
            if ((lengthAndMask & MASK_FLAG) != 0)
            {
                throw new DeserializationException("Received masked message from server.");
            }

            // Nope no data - no mask!
            return null;
        }

        /// <summary>
        /// Applies mask to given data
        /// </summary>
        /// <param name="buffer">The buffer that holds data</param>
        /// <param name="mask">Mask to apply</param>
        private static void ApplyMask(ByteBuffer buffer, byte[] mask)
        {
            var bytes = buffer.Bytes;

            var start = buffer.Position;
            var length = buffer.Limit;

            var maskIndex = 0;
            // The loop runs from Position up to Limit. The mask index wraps 0,1,2,3,0 because a
            // mask is four bytes long.
            for (var i = start; i < length; i++)
            {
                bytes[i] = (byte) (bytes[i] ^ mask[maskIndex]);
                maskIndex = (maskIndex + 1) & 0x03;
            }
        }
    }
}
