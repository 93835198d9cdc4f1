/*
 * Converts a message buffer's body to another encoding while keeping its header. Convert extracts
 * the bytes after the header and lets a subclass's DoConvert put the converted body in
 * OutputBuffer. It then builds a new buffer with the copied header, the updated length and the
 * target encoding. Subclasses inflate, decrypt or encrypt the body, and Reset runs after every
 * conversion to clear per-conversion state.
 */
using System;

namespace EvteNex.DiffusionCore.Messaging.Encoding
{
    internal abstract class MessageConverter
    {
        readonly Enums.MessageEncodingType theTargetEncoding;

        public byte[] OutputBuffer
        {
            get;

            set;
        }

        protected MessageConverter(Enums.MessageEncodingType targetEncoding)
        {
            theTargetEncoding = targetEncoding;
        }

        /// <summary>
        /// Example: with a 10-byte header and 20 body bytes, a DoConvert result of 50 gives a new
        /// 60-byte buffer whose limit and stored length are 60, returned positioned at 10, where
        /// the body starts. A result of -1 makes Convert return null.
        /// </summary>
        public Buffering.ByteBuffer Convert(Buffering.ByteBuffer inputByteBuffer, int headerLength)
        {
            int previousPosition = inputByteBuffer.Position;
            try
            {
                // The body is read from the absolute header length, whatever position the caller
                // left; the finally block restores the caller's position.
                inputByteBuffer.Position = headerLength;
                var inputData = new byte[inputByteBuffer.Remaining];
                inputByteBuffer.Get(inputData, 0, inputData.Length);

                int targetLength = DoConvert(inputData);
                if (targetLength == -1)
                {
                    return null;
                }

                int newMessageLength = targetLength + headerLength;
                var theNewMessage = new Buffering.ByteBuffer(newMessageLength, true);
                MessageUtils.CopyMessageHeader(inputByteBuffer, theNewMessage, headerLength);

                theNewMessage.Limit = newMessageLength;
                MessageUtils.SetMessageLength(theNewMessage, newMessageLength);
                MessageUtils.SetMessageEncoding(theNewMessage, (byte) theTargetEncoding);

                theNewMessage.Put(OutputBuffer, 0, targetLength);
                theNewMessage.Position = headerLength;
                return theNewMessage;
            }
            catch (Exception ex)
            {
                // Any failure, including a DiffusionMessageException raised by DoConvert, is
                // wrapped in a new DiffusionMessageException that names the buffer and the target
                // encoding.
                throw new Exceptions.DiffusionMessageException($"Unable to convert message in {inputByteBuffer} to encoding{theTargetEncoding}", ex);
            }
            finally
            {
                Reset();
                inputByteBuffer.Position = previousPosition;
            }
        }

        protected abstract int DoConvert(byte[] data);

        protected abstract void Reset();
    }

    internal class MessageDecompressor : MessageConverter
    {
        readonly ICSharpCode.SharpZipLib.Zip.Compression.Inflater theInflater;

        public MessageDecompressor() : base(Enums.MessageEncodingType.COMPRESSREQUESTED)
        {
            // Inflate writes at most 4096 bytes into this reused buffer and returns how many it
            // wrote, which Convert uses as the body length.
            OutputBuffer = new byte[4096];
            theInflater = new ICSharpCode.SharpZipLib.Zip.Compression.Inflater();
        }

        protected override int DoConvert(byte[] data)
        {
            theInflater.SetInput(data);
            try
            {
                return theInflater.Inflate(OutputBuffer);
            }
            catch (Exception ex)
            {
                throw new Exceptions.DiffusionMessageException("Maximum message size is not large enough to handle inflated message", ex);
            }
        }

        /// <summary>
        /// Resetting lets the same inflater take fresh input on the next conversion; exceptions
        /// from the reset are swallowed.
        /// </summary>
        protected override void Reset()
        {
            try
            {
                theInflater.Reset();
            }
            catch (Exception)
            {
            }
        }
    }

    internal class MessageDecrypter : MessageConverter
    {
        public MessageDecrypter() : base(Enums.MessageEncodingType.CRYPTOREQUESTED)
        {
        }

        protected override int DoConvert(byte[] data)
        {
            byte[] decryptedData;
            try
            {
                decryptedData = FastCrypt.Decrypt(data);
            }
            catch (Exception ex)
            {
                throw new Exceptions.DiffusionMessageException("Unable to decrypt message:", ex);
            }

            // The decrypted array replaces OutputBuffer for this conversion; Reset sets it back to
            // null once Convert has copied it.
            OutputBuffer = decryptedData;
            return decryptedData.Length;
        }

        protected override void Reset()
        {
            OutputBuffer = null;
        }
    }

    internal class MessageEncrypter : MessageConverter
    {
        public MessageEncrypter() : base(Enums.MessageEncodingType.ENCRYPTED)
        {
        }

        protected override int DoConvert(byte[] data)
        {
            byte[] encryptedData = FastCrypt.Encrypt(data);

            OutputBuffer = encryptedData;
            return encryptedData.Length;
        }

        protected override void Reset()
        {
            OutputBuffer = null;
        }
    }
}
