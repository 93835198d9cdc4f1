/*
 * Writes an update topic response as the single byte of its UpdateSourceUpdateResponse and reads
 * it back, rejecting bytes that map to no known response.
 */
namespace EvteNex.ClientInterface.CommandServices.Types
{
    using System.IO;

    using EvteNex.ClientInterface.CommandServices.Sources.Update;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;

    class UpdateTopicResponseSerialiser : AbstractSerialiser<UpdateTopicResponse>
    {
        public override void Write(Stream output, UpdateTopicResponse value)
        {
            EncodedDataCodec.WriteByte(output, value.Response.ToByte());
        }

        protected override UpdateTopicResponse ReadUnchecked(Stream input)
        {
            byte code = EncodedDataCodec.ReadByte(input);
            UpdateSourceUpdateResponse response = UpdateSourceUpdateResponse.FromByte(code);
            // A null from FromByte means the byte matched no response; reading then fails with
            // InvalidDataException naming that byte instead of building an empty response.
            if (response == null)
            {
                throw new InvalidDataException(string.Format("Unknown update topic response {0}.", code));
            }

            return new UpdateTopicResponse(response);
        }
    }
}
