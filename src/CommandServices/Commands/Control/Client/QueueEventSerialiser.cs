using System.IO;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Implementation of <see cref="ISerialiser{T}"/> which serialises
    /// a <see cref="QueueEvent"/> to/from an I/O stream.
    /// </summary>
    /// <since>5.5</since>
    internal class QueueEventSerialiser : AbstractSerialiser<QueueEvent>
    {
        /// <inheritdoc />
        public override void Write(Stream output, QueueEvent value)
        {
            // A queue event is carried as a single code byte.
            EncodedDataCodec.WriteByte(output, value.Code);
        }

        /// <inheritdoc />
        protected override QueueEvent ReadUnchecked(Stream input)
        {
            var code = EncodedDataCodec.ReadByte(input);
            // The byte is mapped back to its QueueEvent through the code lookup, so only codes
            // known to QueueEvent decode.
            return CodeEnum<QueueEvent, byte>.FromCode(code);
        }
    }
}
