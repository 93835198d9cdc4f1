/*
 * Writes an update source state as its single byte value and reads that byte back through the code
 * lookup of UpdateSourceState.
 */
namespace EvteNex.ClientInterface.CommandServices.Sources
{
    using System.IO;

    using EvteNex.DiffusionCore;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;

    class UpdateSourceStateSerialiser : AbstractSerialiser<UpdateSourceState>
    {
        public override void Write(Stream output, UpdateSourceState value)
        {
            EncodedDataCodec.WriteByte(
                output: output,
                value: value.Value);
        }

        protected override UpdateSourceState ReadUnchecked(Stream input)
        {
            // The byte written must be the code that FromCode maps back, so a state round-trips
            // through one byte.
            return CodeEnum<UpdateSourceState, byte>.FromCode(EncodedDataCodec.ReadByte(input));
        }
    }
}
