/*
 * Routes a message buffer to a compressing, encrypting or Base64 converter, or to the matching
 * reverse converter, according to the encoding marker that MessageUtils.GetMessageEncoding reads
 * from that buffer. Encode accepts only the three "requested" markers and Decode only the three
 * "applied" markers. Both pass the header length straight to the chosen converter. Each converter
 * lives in a ThreadLocal, so every thread gets its own instance, created on that thread's first
 * use.
 */
using System;
using System.Threading;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Enums;
using EvteNex.DiffusionCore.Exceptions;
using EvteNex.DiffusionCore.Messaging;
using EvteNex.DiffusionCore.Messaging.Encoding;

namespace EvteNex.ClientInterface.Messaging.Encoding
{
    /// <summary>
    /// Contains encoder/decoder convertors, which can encode and decode
    /// messages of different types.
    /// </summary>
    internal static class MessageCodecs
    {
        /// <summary>
        /// ThreadLocal runs the factory lazily, once per thread, so concurrent Encode or Decode
        /// calls on different threads never touch the same converter object.
        /// </summary>
        private static readonly ThreadLocal<MessageConverter> theCompressors = new ThreadLocal<MessageConverter>(
            () => new MessageCompressor()
        );

        private static readonly ThreadLocal<MessageConverter> theDecompressors = new ThreadLocal<MessageConverter>(
            () => new MessageDecompressor()
        );

        private static readonly ThreadLocal<MessageConverter> theEncrypters = new ThreadLocal<MessageConverter>(
            () => new MessageEncrypter()
        );

        private static readonly ThreadLocal<MessageConverter> theDecrypters = new ThreadLocal<MessageConverter>(
            () => new MessageDecrypter()
        );

        private static readonly ThreadLocal<MessageConverter> theBase64Encoders = new ThreadLocal<MessageConverter>(
            () => new MessageBase64Encoder()
        );

        private static readonly ThreadLocal<MessageConverter> theBase64Decoders = new ThreadLocal<MessageConverter>(
            () => new MessageBase64Decoder()
        );


        /// <summary>
        /// Returns null when the buffer carries the no-encoding marker and the converted buffer for
        /// a requested encoding. Any other marker throws, including markers that mean an encoding
        /// has already been applied.
        /// </summary>
        public static ByteBuffer Encode(ByteBuffer decodedBuffer, int headerLength)
        {
            MessageEncodingType encodingType =
                (MessageEncodingType) MessageUtils.GetMessageEncoding(decodedBuffer);
            if (ByteEncoding.IsNoEncoding((byte) encodingType))
            {
                // When there is nothing to encode, the result is null rather than the input
                // buffer.
                return null;
            }

            switch (encodingType)
            {
                case MessageEncodingType.COMPRESSREQUESTED:
                    return theCompressors.Value.Convert(decodedBuffer, headerLength);
                case MessageEncodingType.CRYPTOREQUESTED:
                    return theEncrypters.Value.Convert(decodedBuffer, headerLength);
                case MessageEncodingType.BASE64REQUESTED:
                    return theBase64Encoders.Value.Convert(decodedBuffer, headerLength);
                default:
                    throw new DiffusionMessageException("Message already encoded.");
            }
        }

        /// <summary>
        /// Unlike Encode, this has no null path: any marker other than the three applied encodings
        /// throws DiffusionMessageException.
        /// </summary>
        public static ByteBuffer Decode(ByteBuffer encodedBuffer, int headerLength)
        {
            switch ((MessageEncodingType) MessageUtils.GetMessageEncoding(encodedBuffer))
            {
                case MessageEncodingType.COMPRESSED:
                    return theDecompressors.Value.Convert(encodedBuffer, headerLength);
                case MessageEncodingType.ENCRYPTED:
                    return theDecrypters.Value.Convert(encodedBuffer, headerLength);
                case MessageEncodingType.BASE64APPLIED:
                    return theBase64Decoders.Value.Convert(encodedBuffer, headerLength);
                default:
                    throw new DiffusionMessageException("Message not encoded.");
            }
        }
    }
}
