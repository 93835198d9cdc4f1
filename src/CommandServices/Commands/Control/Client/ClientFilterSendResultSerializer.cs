/*
 * Reads and writes a filter-send result on a stream as a 32-bit session count followed by a list
 * of error reports. Each report goes through the error report serializer passed to the
 * constructor.
 */
using System.IO;
using System.Linq;

using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Serialization;
using static EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Serializer for the <see cref="ClientFilterSendResult"/> class.
    /// </summary>
    class ClientFilterSendResultSerializer : AbstractSerializer<ClientFilterSendResult>
    {
        /// <summary>
        /// Serializer for error reports.
        /// </summary>
        private readonly ErrorReportSerializer theErrorReportSerializer;

        /// <summary>
        /// Create a serializer instance.
        /// </summary>
        /// <param name="errorReportSerializer">The serializer for error reports.</param>
        public ClientFilterSendResultSerializer(ErrorReportSerializer errorReportSerializer)
        {
            theErrorReportSerializer = errorReportSerializer;
        }

        /// <see cref="AbstractSerializer{T}.Read(Stream)"/>
        protected override ClientFilterSendResult ReadUnchecked(Stream input)
        {
            // The count is read before the error list, matching the order Write uses; changing one
            // side without the other misaligns every later field.
            var sessionCount = ReadInt32(input);
            var errors = ReadList(input, theErrorReportSerializer);
            // Uses the two-argument constructor, so a result with an empty error list is accepted;
            // the errors-only constructor would reject one.
            return new ClientFilterSendResult(sessionCount, errors.ToList());
        }

        /// <see cref="ISerializer.Write"/>
        public override void Write(Stream output, ClientFilterSendResult value)
        {
            WriteInt32(output, value.NumberSent);
            WriteCollection(output, theErrorReportSerializer, value.Errors);
        }
    }
}
