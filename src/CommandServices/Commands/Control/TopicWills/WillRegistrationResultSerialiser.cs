/*
 * Serialises a WillRegistrationResult as one byte: Write casts the enum value to a byte, and
 * reading casts that byte straight back.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.TopicWills
{
    internal class WillRegistrationResultSerialiser
        : AbstractSerialiser<WillRegistrationResult>
    {
        protected override WillRegistrationResult ReadUnchecked(Stream input)
        {
            // The cast does not check the byte against the named results.
            return (WillRegistrationResult) EncodedDataCodec.ReadByte(input);
        }

        public override void Write(Stream output, WillRegistrationResult value)
        {
            EncodedDataCodec.WriteByte(output, (byte) value);
        }
    }
}
