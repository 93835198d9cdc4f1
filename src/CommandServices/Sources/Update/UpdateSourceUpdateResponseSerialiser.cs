/*
 * Encodes an update response as a single byte taken from the response itself. Decoding maps that
 * byte back to a response through FromByte.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

using static EvteNex.ClientInterface.CommandServices.Sources.Update.UpdateSourceUpdateResponse;

namespace EvteNex.ClientInterface.CommandServices.Sources.Update
{
    internal class UpdateSourceUpdateResponseSerialiser : AbstractSerialiser<UpdateSourceUpdateResponse>
    {
        public override void Write(Stream output, UpdateSourceUpdateResponse value)
        {
            EncodedDataCodec.WriteByte(output, value.ToByte());
        }

        protected override UpdateSourceUpdateResponse ReadUnchecked(Stream input)
        {
            var responseByte = EncodedDataCodec.ReadByte(input);
            var response = FromByte(responseByte);
            // A null from FromByte is treated as an unknown response byte. It becomes an
            // InvalidDataException that reports the byte, so callers never receive null.
            if (response == null)
            {
                throw new InvalidDataException($"Unknown update source update response {responseByte}.");
            }
            return response;
        }
    }
}
