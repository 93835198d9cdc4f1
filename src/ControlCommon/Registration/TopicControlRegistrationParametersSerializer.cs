/*
 * Encodes topic registration parameters as the shared service id and control group followed by the
 * topic path string. Write calls the base first, so on reading the base has already consumed the
 * shared fields when CompleteRead reads the path and builds the parameters.
 */
using System.IO;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    class TopicControlRegistrationParametersSerializer : AbstractControlRegistrationParametersSerializer<TopicControlRegistrationParameters>
    {
        public override void Write(Stream output, TopicControlRegistrationParameters value)
        {
            base.Write(output, value);

            // Path
            EncodedDataCodec.WriteString(output, value.Path);
        }

        protected override TopicControlRegistrationParameters CompleteRead(Stream input, IServiceDefinition definition, string controlGroup)
        {
            string path = EncodedDataCodec.ReadString(input);
            return new TopicControlRegistrationParameters(definition, controlGroup, path);
        }
    }
}
