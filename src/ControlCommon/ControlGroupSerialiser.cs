/*
 * Serialises a control group as its name string alone; reading builds a new ControlGroup, so a
 * DEFAULT that has been read is equal to ControlGroup.DEFAULT but is not the same object.
 */
namespace EvteNex.ClientInterface.ControlCommon
{
    using System.IO;

    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;

    class ControlGroupSerialiser : AbstractSerialiser<ControlGroup>
    {
        protected override ControlGroup ReadUnchecked(Stream input)
        {
            return new ControlGroup(EncodedDataCodec.ReadString(input));
        }

        public override void Write(Stream output, ControlGroup value)
        {
            EncodedDataCodec.WriteString(output, value.Name);
        }
    }
}
