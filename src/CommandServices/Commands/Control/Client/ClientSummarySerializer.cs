/*
 * Encodes a client summary as the principal string followed by one byte for the client type code
 * and one for the transport type code. It reads them back in the same order into a new
 * ClientSummary.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// INTERNAL: Will be removed in a future release.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal class ClientSummarySerializer : AbstractSerializer<IClientSummary>
    {
        public override void Write(Stream output, IClientSummary value)
        {
            EncodedDataCodec.WriteString(output, value.Principal);
            EncodedDataCodec.WriteByte(output, value.ClientType.Code);
            EncodedDataCodec.WriteByte(output, value.TransportType.Code);
        }

        protected override IClientSummary ReadUnchecked(Stream input)
        {
            string principal = EncodedDataCodec.ReadString(input);
            ClientType clientType = CodeEnum<ClientType, byte>.FromCode(EncodedDataCodec.ReadByte(input));
            // Transport type is decoded through TransportType.FromCode, while client type uses
            // CodeEnum.FromCode; each takes the byte Write produced.
            TransportType transportType = TransportType.FromCode(EncodedDataCodec.ReadByte(input));
            return new ClientSummary(principal, clientType, transportType);
        }
    }
}
