/*
 * Encodes an error report as its message string followed by its line and column as 32-bit
 * integers. Decoding reads the same three fields in the same order and always builds a concrete
 * ErrorReport.
 */
namespace EvteNex.ClientInterface.Client.Security.Common
{
    using System;
    using System.IO;

    using EvteNex.ClientInterface.Client.Types;
    using DiffusionCore.Serialization;
    using DiffusionCore.Serialization.Encoding;

    internal class ErrorReportSerializer : AbstractSerializer<IErrorReport>
    {
        public override void Write(Stream output, IErrorReport value)
        {
            EncodedDataCodec.WriteString(output, value.Message);
            EncodedDataCodec.WriteInt32(output, value.Line);
            EncodedDataCodec.WriteInt32(output, value.Column);
        }

        /// <summary>
        /// The fields are read by position in Write's order, so reordering the writes without
        /// changing these reads would mix up line and column.
        /// </summary>
        protected override IErrorReport ReadUnchecked(Stream input)
        {
            String errorMessage = EncodedDataCodec.ReadString(input);
            Int32 line = EncodedDataCodec.ReadInt32(input);
            Int32 column = EncodedDataCodec.ReadInt32(input);

            return new ErrorReport(errorMessage, line, column);
        }
    }
}
