using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// A serialiser for <see cref="RangeQueryRequest"/>.
    /// </summary>
    internal sealed class RangeQueryRequestSerialiser
        : AbstractSerialiser<RangeQueryRequest>
    {
        readonly RangeQueryParametersSerialiser parametersSerialiser;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parametersSerialiser">
        /// The parameters serialiser.
        /// </param>
        public RangeQueryRequestSerialiser(
            RangeQueryParametersSerialiser parametersSerialiser)
        {
            this.parametersSerialiser = parametersSerialiser;
        }

        /// <summary>
        /// Serialise a request.
        /// </summary>
        /// <param name="output">The output stream.</param>
        /// <param name="value">The request to serialise.</param>
        public override void Write(Stream output, RangeQueryRequest value)
        {
            // The topic path precedes the parameters, and ReadUnchecked reads them in the same
            // order.
            EncodedDataCodec.WriteString(output, value.TopicPath);
            parametersSerialiser.Write(output, value.Parameters);
        }

        /// <inheritdoc />
        protected override RangeQueryRequest ReadUnchecked(Stream input)
        {
            string topicPath = EncodedDataCodec.ReadString(input);
            // Uses the same parameters serialiser as Write, so the parameter layout stays defined
            // in one place.
            RangeQueryParameters parameters =
                parametersSerialiser.Read(input);
            return new RangeQueryRequest(topicPath, parameters);
        }
    }
}
