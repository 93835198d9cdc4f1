/*
 * Encodes the outcome of a filtered send as a 32-bit count followed by a list of error reports,
 * with no status byte. Both parts are always written and read, so one result can carry a count and
 * errors together.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Security.Common;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Serialiser for <see cref="ClientFilterSendResult"/>.
    /// </summary>
    internal class ClientFilterSendResultSerialiser
        : AbstractSerialiser<ClientFilterSendResult>
    {
        /// <summary>
        /// The serialiser for an error report.
        /// </summary>
        private readonly ErrorReportSerialiser theErrorReportSerialiser;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ClientFilterSendResultSerialiser(ErrorReportSerialiser errorReportSerialiser)
        {
            theErrorReportSerialiser = errorReportSerialiser;
        }

        /// <inheritdoc/>
        protected override ClientFilterSendResult ReadUnchecked(Stream input)
        {
            // This integer is the value Write took from NumberSent, and it becomes the
            // constructor's first argument.
            var numberSelected = EncodedDataCodec.ReadInt32(input);
            var errors = ReadList(input, theErrorReportSerialiser);
            return new ClientFilterSendResult(numberSelected, errors.ToList());
        }

        /// <inheritdoc/>
        public override void Write(Stream output, ClientFilterSendResult value)
        {
            EncodedDataCodec.WriteInt32(output, value.NumberSent);
            // An empty error collection is still written, because ReadUnchecked always reads a
            // list after the count.
            WriteCollection(output, theErrorReportSerialiser, value.Errors);
        }
    }
}
