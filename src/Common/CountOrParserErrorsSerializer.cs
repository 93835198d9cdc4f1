namespace EvteNex.ClientInterface.Common
{
    using DiffusionCore.Serialization;
    using DiffusionCore.Serialization.Encoding;
    using EvteNex.ClientInterface.Client.Security.Common;
    using EvteNex.ClientInterface.Client.Types;
    using System;
    using System.IO;

    internal sealed class CountOrParserErrorsSerializer : AbstractSerializer<CountOrParserErrors>
    {
        private readonly ErrorReportSerializer errorReportSerializer;

        public CountOrParserErrorsSerializer(ErrorReportSerializer errorReportSerializer)
        {
            this.errorReportSerializer = errorReportSerializer ?? throw new ArgumentNullException(nameof(errorReportSerializer));
        }

        public override void Write(Stream output, CountOrParserErrors value)
        {
            // Format: one flag byte, then a 4-byte count when the flag is 0, or the error list
            // when it is 1. Count is not written when errors are present.
            if (value.HasErrors())
            {
                //If the 1 byte before the 4 bytes that for the count is not 0, then this is stating that
                //the response is a serialized ArrayList of parser error reports not the count details.
                EncodedDataCodec.WriteByte(output, 1);
                WriteReadonlyCollection<IErrorReport>(output, errorReportSerializer, value.Errors);
            }
            else
            {
                //If the 1 byte before the 4 bytes that for the count is 0, then this is stating that
                //the response is the 4 byte count not an serialized ArrayList of Parser error reports.
                EncodedDataCodec.WriteByte(output, 0);
                EncodedDataCodec.WriteInt32(output, value.Count);
            }
        }

        protected override CountOrParserErrors ReadUnchecked(Stream input)
        {
            // The reader accepts any non-zero flag as the error-list form, not only 1.
            switch (EncodedDataCodec.ReadByte(input))
            {
                case 0:
                    // A count read back this way always has an empty, non-null error list.
                    return new CountOrParserErrors(EncodedDataCodec.ReadInt32(input));
                default:
                    return new CountOrParserErrors(ReadList(input, errorReportSerializer));
            }
        }
    }
}
