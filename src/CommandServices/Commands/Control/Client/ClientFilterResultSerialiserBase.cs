/*
 * Encodes a filter operation result as a status byte followed by either a selected count or a list
 * of error reports. It is shared by the subscribe and unsubscribe result serialisers. Reading
 * branches on the status byte read from the stream. Writing chooses the branch from the value's
 * IsSuccess property rather than from its Result field.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Security.Common;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Serialiser for <see cref="ClientFilterResultBase"/>.
    /// </summary>
    internal abstract class ClientFilterResultSerialiserBase<T>
        : AbstractSerialiser<T>
        where T : ClientFilterResultBase, new()
    {
        /// <summary>
        /// The serialiser for an error report.
        /// </summary>
        protected readonly ErrorReportSerialiser ErrorReportSerialiser;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected ClientFilterResultSerialiserBase(ErrorReportSerialiser errorReportSerialiser)
        {
            ErrorReportSerialiser = errorReportSerialiser;
        }

        /// <inheritdoc/>
        protected override T ReadUnchecked(Stream input)
        {
            // The byte is cast straight to FilterResult; any value that is neither Success nor
            // Failure reaches the default branch and raises an IOException naming it.
            var status = (FilterResult)EncodedDataCodec.ReadByte(input);

            switch (status)
            {
                case FilterResult.Success:
                    {
                        var numberSelected = EncodedDataCodec.ReadInt32(input);
                        return new T { Result = status, NumberSelected = numberSelected };
                    }
                case FilterResult.Failure:
                    {
                        var errors = ReadList(input, ErrorReportSerialiser);
                        // The errors read are materialised into a list before being stored in the
                        // result.
                        return new T { Result = status, Errors = errors.ToList() };
                    }
                default:
                    throw new IOException("Unexpected status: " + status);
            }
        }

        /// <inheritdoc/>
        public override void Write(Stream output, T value)
        {
            if (value.IsSuccess)
            {
                EncodedDataCodec.WriteByte(output, (byte)FilterResult.Success);
                EncodedDataCodec.WriteInt32(output, value.NumberSelected);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, (byte)FilterResult.Failure);
                // On failure no count is written, so a reader gets only the status byte and the
                // error collection.
                WriteCollection(output, ErrorReportSerialiser, value.Errors.ToList());
            }
        }
    }
}
