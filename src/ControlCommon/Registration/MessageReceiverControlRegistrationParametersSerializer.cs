/*
 * Encodes message receiver registration parameters as the shared service id and control group,
 * then the topic path, then the property keys as a list of strings. CompleteRead runs after the
 * base class has consumed the shared fields and reads the path and keys in that same order, so
 * Write and CompleteRead must change together.
 */
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Services;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    class MessageReceiverControlRegistrationParametersSerializer : AbstractControlRegistrationParametersSerializer<MessageReceiverControlRegistrationParameters>
    {
        public override void Write(Stream output, MessageReceiverControlRegistrationParameters value)
        {
            base.Write(output, value);
            // Topic path
            EncodedDataCodec.WriteString(output, value.TopicPath);

            // Property keys
            WriteStrings(output, value.PropertyKeys);
        }

        protected override MessageReceiverControlRegistrationParameters CompleteRead(Stream input, IServiceDefinition definition, string controlGroup)
        {
            string topicPath = EncodedDataCodec.ReadString(input);
            List<string> keys = ReadStrings(input);

            return new MessageReceiverControlRegistrationParameters(
                            definition,
                            controlGroup,
                            topicPath,
                            keys);
        }
    }
}
