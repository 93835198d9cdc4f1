/*
 * Encodes a filter result as a 32-bit changed-session count followed by the error reports, each
 * written by the injected error report serializer; reading follows the same order.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// <see cref="SetSessionPropertiesFilterResultSerializer" /> is an <see cref="ISerializer" /> used to serialize a
    /// <see cref="SetSessionPropertiesFilterResult" /> for transmission.
    /// </summary>
    internal sealed class SetSessionPropertiesFilterResultSerializer : AbstractSerializer<SetSessionPropertiesFilterResult>
    {
        private readonly ErrorReportSerializer errorReportSerializer;

        public SetSessionPropertiesFilterResultSerializer(ErrorReportSerializer errorReportSerializer)
        {
            this.errorReportSerializer = errorReportSerializer;
        }

        public override void Write(Stream output, SetSessionPropertiesFilterResult value)
        {
            // The count goes first, so ReadUnchecked must read it before the error list.
            EncodedDataCodec.WriteInt32(output, value.SessionChangedCount);
            WriteReadonlyCollection(output, errorReportSerializer, value.Errors);
        }

        protected override SetSessionPropertiesFilterResult ReadUnchecked(Stream input)
        {
            var sessionChangedCount = EncodedDataCodec.ReadInt32(input);
            // The list is wrapped read-only before construction, and the result constructor
            // requires a non-null error list.
            var errors = ReadList(input, errorReportSerializer).AsReadOnly();
            return new SetSessionPropertiesFilterResult(sessionChangedCount, errors);
        }
    }
}
