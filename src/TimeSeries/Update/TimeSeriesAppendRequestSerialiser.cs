/*
 * Serialises a time series append request as topic path, data type name, 32-bit value length and
 * the raw value bytes. Reading resolves the data type by name through the injected IDataTypes and
 * wraps the value bytes in a Bytes covering the whole array.
 */
using System.IO;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TimeSeries.Update
{
    /// <summary>
    /// A serialiser for time series append requests.
    /// </summary>
    internal sealed class TimeSeriesAppendRequestSerialiser
        : AbstractSerialiser<TimeSeriesAppendRequest>
    {
        readonly IDataTypes dataTypes;

        public TimeSeriesAppendRequestSerialiser(IDataTypes dataTypes)
        {
            this.dataTypes = dataTypes;
        }

        /// <summary>
        /// Serialise a request.
        /// </summary>
        /// <param name="output">The output stream.</param>
        /// <param name="request">The request to serialise.</param>
        public override void Write(Stream output, TimeSeriesAppendRequest request)
        {
            EncodedDataCodec.WriteString(output, request.TopicPath);
            EncodedDataCodec.WriteString(output, request.DataType.TypeName);
            // The length comes before the raw bytes so the reader can tell where the value ends;
            // Write and ReadUnchecked must keep this field order in step.
            EncodedDataCodec.WriteInt32(output, request.Value.Length);
            request.Value.CopyTo(output);
        }
        
        /// <inheritdoc />
        protected override TimeSeriesAppendRequest ReadUnchecked(Stream input)
        {
            string topicPath = EncodedDataCodec.ReadString(input);
            IDataType dataType = dataTypes.Get(
                EncodedDataCodec.ReadString(input));
            byte[] value = EncodedDataCodec.ReadBytes(input);
            return new TimeSeriesAppendRequest(
                topicPath, dataType, new Bytes(value, 0, value.Length));
        }
    }
}
