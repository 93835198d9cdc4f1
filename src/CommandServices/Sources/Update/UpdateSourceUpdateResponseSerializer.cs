/*
 * Sends an update response as its single code byte and turns a received byte back into the
 * matching shared response instance.
 */
using System;
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Sources.Update
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class UpdateSourceUpdateResponseSerializer : AbstractSerializer<UpdateSourceUpdateResponse>
  {
    public override void Write(Stream output, UpdateSourceUpdateResponse value)
    {
      EncodedDataCodec.WriteByte(output, value.ToByte());
    }

    protected override UpdateSourceUpdateResponse ReadUnchecked(Stream input)
    {
      var byteValue = EncodedDataCodec.ReadByte(input);
      var response = UpdateSourceUpdateResponse.FromByte(byteValue);
      // A byte with no matching response, such as 11, fails the read with InvalidDataException
      // instead of yielding null.
      if (response == null) throw new InvalidDataException(String.Format("Unknown update source update response {0}.", byteValue));
      return response;
    }
  }
}
