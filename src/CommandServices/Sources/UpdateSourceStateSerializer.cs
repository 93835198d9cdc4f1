/*
 * Writes an update source state as its one code byte and maps a byte that is read back to a state
 * through the byte code enum lookup.
 */
using System;
using System.IO;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Sources
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class UpdateSourceStateSerializer : AbstractSerializer<UpdateSourceState>
  {
    public override void Write(Stream output, UpdateSourceState value)
    {
      // CLOSED, for instance, goes out as the byte 2.
      EncodedDataCodec.WriteByte(output, value.Value);
    }

    protected override UpdateSourceState ReadUnchecked(Stream input)
    {
      return CodeEnum<UpdateSourceState, byte>.FromCode(EncodedDataCodec.ReadByte(input));
    }
  }
}
