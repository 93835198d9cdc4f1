using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// DO NOT USE. Internal serializer that handles RangeQuery serialization.
    /// </summary>
    internal sealed class RangeQueryRequestSerializer : AbstractSerializer<RangeQueryRequest>
    {
        /// <summary>
        /// A serializer instance used to serialize range query parameters.
        /// </summary>
        private readonly RangeQueryParametersSerializer parametersSerializer;
        
        /// <summary>
        /// Constructs a new <see cref="RangeQueryRequestSerializer"/> with the specified properties.
        /// </summary>
        /// <param name="parametersSerializer">A serializer used for <see cref="RangeQueryParameters"/>.</param>
        public RangeQueryRequestSerializer(RangeQueryParametersSerializer parametersSerializer) {
            // The parameters serializer is not null-checked here; a null serializer only fails on
            // the first Write or Read.
            this.parametersSerializer = parametersSerializer;
        }
        
        /// <inheritdoc />
        public override void Write(Stream output, RangeQueryRequest value) {
            // The topic path is written before the parameters, and ReadUnchecked reads them in
            // that order.
            EncodedDataCodec.WriteString(output, value.TopicPath);
            parametersSerializer.Write(output, value.Parameters);
        }

        /// <inheritdoc />
        protected override RangeQueryRequest ReadUnchecked(Stream input) {
            string path = EncodedDataCodec.ReadString(input);
            RangeQueryParameters parameters = parametersSerializer.Read(input);

            return new RangeQueryRequest(path, parameters);
        }
    }
}
