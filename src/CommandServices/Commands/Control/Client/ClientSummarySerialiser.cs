/*
 * Encodes a client summary as the principal string followed by one-byte codes for client type and
 * transport type. Reading decodes the client type through the generic code lookup and the
 * transport type through its own FromCode. It then rebuilds a ClientSummary.
 */
namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Details;
    using EvteNex.DiffusionCore;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;
    using System.IO;

    /// <summary>
    /// Serialiser for a client summary.
    /// </summary>
    internal class ClientSummarySerialiser : AbstractSerialiser<IClientSummary>
    {
        /// <inheritdoc/>
        public override void Write(Stream output, IClientSummary value)
        {
            EncodedDataCodec.WriteString(output, value.Principal);
            // Each type is sent only as its single-byte code, so both ends rely on the same code
            // tables.
            EncodedDataCodec.WriteByte(output, value.ClientType.Code);
            EncodedDataCodec.WriteByte(output, value.TransportType.Code);
        }

        /// <inheritdoc/>
        protected override IClientSummary ReadUnchecked(Stream input)
        {
            var principal = EncodedDataCodec.ReadString(input);
            var clientType = CodeEnum<ClientType, byte>.FromCode(EncodedDataCodec.ReadByte(input));
            var transportType = TransportType.FromCode(EncodedDataCodec.ReadByte(input));
            return new ClientSummary(principal, clientType, transportType);
        }
    }
}
