/*
 * Serialises topic control registration parameters as the service id and control group from the
 * base, followed by a single topic path string, and reads them back in the same order.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using System.IO;

    using EvteNex.ClientInterface.Services;
    using EvteNex.DiffusionCore.Serialisation.Encoding;

    class TopicControlRegistrationParametersSerialiser : AbstractControlRegistrationParametersSerialiser<TopicControlRegistrationParameters>
    {
        public TopicControlRegistrationParametersSerialiser(
            ControlGroupSerialiser controlGroupSerialiser) 
            : base(
                serialiser: controlGroupSerialiser)
        {
        }

        public override void Write(Stream output, TopicControlRegistrationParameters value)
        {
            // The base fields go first, because the base ReadUnchecked reads them before handing
            // over to CompleteRead.
            base.Write(
                output: output,
                value: value);

            EncodedDataCodec.WriteString(
                output: output,
                value: value.Path);
        }

        protected override TopicControlRegistrationParameters CompleteRead(
            Stream input,
            IServiceDefinition definition,
            ControlGroup group)
        {
            // The path is the only subclass field, so it is the next string after the control
            // group.
            string path = EncodedDataCodec.ReadString(input);

            return new TopicControlRegistrationParameters(
                definition: definition,
                group: group,
                path: path);
        }
    }
}
