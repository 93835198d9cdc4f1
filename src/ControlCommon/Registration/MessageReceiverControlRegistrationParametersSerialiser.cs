/*
 * Serialises message receiver registration parameters as the service id and control group from the
 * base, then the topic path, then the list of property keys. Reading takes the id and group from
 * the base and then reads the path and keys here, in the same order.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using System.Collections.Generic;
    using System.IO;

    using EvteNex.ClientInterface.Services;
    using EvteNex.DiffusionCore.Serialisation.Encoding;

    class MessageReceiverControlRegistrationParametersSerialiser : AbstractControlRegistrationParametersSerialiser<MessageReceiverControlRegistrationParameters>
    {
        public MessageReceiverControlRegistrationParametersSerialiser(
            ControlGroupSerialiser controlGroupSerialiser) : base(
                serialiser: controlGroupSerialiser)
        {
        }

        public override void Write(Stream output, MessageReceiverControlRegistrationParameters value)
        {
            // Must come first, so that the base read finds the id and group at the start.
            base.Write(
                output: output,
                value: value);

            EncodedDataCodec.WriteString(
                output: output,
                value: value.TopicPath);

            // Property keys use the base class string-list encoding, which ReadStrings reads back.
            this.WriteStrings(
                output: output,
                value: value.PropertyKeys);
        }

        protected override MessageReceiverControlRegistrationParameters CompleteRead(
            Stream input,
            IServiceDefinition definition,
            ControlGroup group)
        {
            // The path is read before the keys, matching Write.
            string topicPath = EncodedDataCodec.ReadString(input);
            List<string> propertyKeys = this.ReadStrings(input);

            return new MessageReceiverControlRegistrationParameters(
                definition: definition,
                controlGroup: group,
                topicPath: topicPath,
                propertyKeys: propertyKeys);
        }
    }
}
