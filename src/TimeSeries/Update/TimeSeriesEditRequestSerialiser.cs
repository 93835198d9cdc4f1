/*
 * Serialises a time series edit request as topic path, data type name, the 64-bit sequence of the
 * event being edited, a 32-bit value length and the raw value bytes. Reading follows the same
 * order, looks the data type up by name through the injected IDataTypes and wraps the value bytes
 * in a Bytes spanning the whole array.
 */
using System.IO;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TimeSeries.Update
{
    /// <summary>
    /// A serialiser for time series edit requests.
    /// </summary>
    internal sealed class TimeSeriesEditRequestSerialiser
        : AbstractSerialiser<TimeSeriesEditRequest>
    {
        readonly IDataTypes dataTypes;

        public TimeSeriesEditRequestSerialiser(IDataTypes dataTypes)
        {
            this.dataTypes = dataTypes;
        }

        /// <summary>
        /// Serialise a request.
        /// </summary>
        /// <param name="output">The output stream.</param>
        /// <param name="request">The request to serialise.</param>
        public override void Write(Stream output, TimeSeriesEditRequest request)
        {
            EncodedDataCodec.WriteString(output, request.TopicPath);
            EncodedDataCodec.WriteString(output, request.DataType.TypeName);
            // The original sequence sits between the type name and the value, which is the only
            // difference from the append request layout; ReadUnchecked reads it at the same point.
            EncodedDataCodec.WriteInt64(output, request.OriginalSequence);
            EncodedDataCodec.WriteInt32(output, request.Value.Length);
            request.Value.CopyTo(output);
        }

        /// <inheritdoc />
        protected override TimeSeriesEditRequest ReadUnchecked(Stream input)
        {
            string topicPath = EncodedDataCodec.ReadString(input);
            IDataType dataType = dataTypes.Get(
                EncodedDataCodec.ReadString(input));
            long sequence = EncodedDataCodec.ReadInt64(input);
            byte[] value = EncodedDataCodec.ReadBytes(input);
            return new TimeSeriesEditRequest(
                topicPath, dataType, sequence,
                new Bytes(value, 0, value.Length));
        }
    }
}
