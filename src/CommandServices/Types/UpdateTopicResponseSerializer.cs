/*
 * Puts an update topic response on the wire as the single code byte of its inner update response;
 * on reading it maps the byte back to the shared response instance and wraps it.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.CommandServices.Sources.Update;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Types
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class UpdateTopicResponseSerializer : AbstractSerializer<UpdateTopicResponse>
  {
    public override void Write(Stream output, UpdateTopicResponse value)
    {
      EncodedDataCodec.WriteByte(output, value.Response.ToByte());
    }

    protected override UpdateTopicResponse ReadUnchecked(Stream input)
    {
      var code = EncodedDataCodec.ReadByte(input);
      var updateResponse = UpdateSourceUpdateResponse.FromByte(code);
      // Unknown codes, such as 11, end the read with InvalidDataException.
      if (updateResponse == null) throw new InvalidDataException(string.Format("Unknown update topic response {0}.", code));
      return new UpdateTopicResponse(updateResponse);
    }
  }
}
