/*
 * Encodes a send result as a leading type byte. That byte is 1 followed by the error report
 * collection when the result has errors, otherwise 0 followed by the Int32 count sent.
 * ReadUnchecked dispatches on that byte and hands each error to the injected
 * ErrorReportSerializer.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Conversates data to and from binary format for messaging.
    /// Server -> Client.
    /// </summary>
    internal sealed class MessagingClientFilterSendResultSerializer : AbstractSerializer<MessagingClientFilterSendResult>
    {
        private readonly ErrorReportSerializer errorReportSerializer;

        public MessagingClientFilterSendResultSerializer(ErrorReportSerializer errorReportSerializer)
        {
            this.errorReportSerializer = errorReportSerializer ?? throw new ArgumentNullException(nameof(errorReportSerializer));
        }

        public override void Write(Stream output, MessagingClientFilterSendResult value)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // A result with any errors is written only as its error list, so its NumberSent value
            // is not sent.
            if (value.HasErrors)
            {
                EncodedDataCodec.WriteByte(output, 1);
                WriteCollection(output, errorReportSerializer, value.Errors);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 0);
                EncodedDataCodec.WriteInt32(output, value.NumberSent);
            }
        }

        protected override MessagingClientFilterSendResult ReadUnchecked(Stream input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            try
            {
                var resultType = EncodedDataCodec.ReadByte(input);

                switch (resultType)
                {
                    case 0:
                        // The count is read as an Int32, mirroring the write in the no-error
                        // branch.
                        return new MessagingClientFilterSendResult(EncodedDataCodec.ReadInt32(input));
                    case 1: 
                        // The error-list constructor rejects an empty list with ArgumentException,
                        // so a type 1 record carrying zero errors fails here.
                        return new MessagingClientFilterSendResult(ReadList(input, errorReportSerializer));
                    default:
                        // Any other type byte, for example 2, ends the read with an IOException.
                        throw new IOException(
                            $"Unknown {nameof(input)} stream result byte code: {resultType}");
                }
            }
            catch (NotSupportedException e)
            {
                // As in the request serializers, a non-readable stream surfaces as an
                // ArgumentException and a disposed one as an IOException.
                throw new ArgumentException("The input stream does not support reading.", e);
            }
            catch (ObjectDisposedException e)
            {
                throw new IOException("The input stream is closed.", e);
            }
        }
    }
}
