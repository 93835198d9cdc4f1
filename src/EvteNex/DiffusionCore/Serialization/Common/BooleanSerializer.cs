using System.IO;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.DiffusionCore.Serialization.Common
{
    /// <summary>
    /// Serializer for <see cref="bool"/>: one byte, 1 for true and 0 for false. Any byte but 0
    /// reads as true.
    /// </summary>
    internal sealed class BooleanSerializer : AbstractSerializer<bool>
    {
        /// <inheritdoc />
        public override void Write(Stream output, bool value)
        {
            EncodedDataCodec.WriteByte(output, (byte) (value ? 1 : 0));
        }

        /// <inheritdoc />
        protected override bool ReadUnchecked(Stream input)
        {
            return EncodedDataCodec.ReadByte(input) != 0;
        }
    }
}
