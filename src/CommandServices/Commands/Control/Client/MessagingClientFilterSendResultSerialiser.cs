/*
 * Encodes the outcome of a filtered send as a one-byte code followed by either a 32-bit sent count
 * (code 0) or a list of error reports (code 1), never both. Write picks the failure form whenever
 * the result has errors. ReadUnchecked rebuilds the result through the constructor overload that
 * matches the code. Unlike the count-plus-errors send result format, a record with errors carries
 * no sent count.
 */
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using System;
using System.IO;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Serialiser for <see cref="MessagingClientFilterSendResult"/>.
    /// </summary>
    internal sealed class MessagingClientFilterSendResultSerialiser
        : AbstractSerialiser<MessagingClientFilterSendResult>
    {
        private const byte SUCCESS_CODE = 0;
        private const byte FAILURE_CODE = 1;

        private readonly ErrorReportSerialiser errorReportSerialiser;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="errorReportSerialiser">
        /// A <see cref="ErrorReportSerialiser"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="errorReportSerialiser"/> is <see langword="null"/>.
        /// </exception>
        public MessagingClientFilterSendResultSerialiser(
            ErrorReportSerialiser errorReportSerialiser)
        {
            // A null serialiser is rejected here at construction, before any read or write could
            // need it.
            this.errorReportSerialiser = errorReportSerialiser
                ?? throw new ArgumentNullException(nameof(errorReportSerialiser));
        }

        /// <inheritdoc/>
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

            // Any errors make this a failure record, even alongside a non-zero count; for example,
            // one error report gives code 1 then a one-entry list, with no count.
            if (value.HasErrors)
            {
                EncodedDataCodec.WriteByte(output, FAILURE_CODE);
                WriteCollection(
                    output, errorReportSerialiser, value.Errors);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, SUCCESS_CODE);
                EncodedDataCodec.WriteInt32(output, value.NumberSent);
            }
        }

        /// <inheritdoc/>
        protected override MessagingClientFilterSendResult ReadUnchecked(
            Stream input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            var resultTypeCode = EncodedDataCodec.ReadByte(input);

            // Codes other than 0 and 1 raise an IOException that includes the byte read.
            switch (resultTypeCode)
            {
                case SUCCESS_CODE:
                    return new MessagingClientFilterSendResult(
                        EncodedDataCodec.ReadInt32(input));
                case FAILURE_CODE:
                    return new MessagingClientFilterSendResult(
                        ReadList(input, errorReportSerialiser));
                default:
                    throw new IOException(string.Format(
                        "Unknown input stream result byte code: {0}",
                        resultTypeCode));
            }
        }
    }
}
