/*
 * Encodes AuthenticatorRegistrationParameters as the base control-registration fields followed by
 * the name string. Reading must follow the same order: the definition and control group arrive
 * first as CompleteRead arguments, and only then is the name read.
 */
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System.IO;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class AuthenticatorRegistrationParametersSerializer : AbstractControlRegistrationParametersSerializer<AuthenticatorRegistrationParameters>
    {
        public override void Write(Stream output, AuthenticatorRegistrationParameters value)
        {
            base.Write(output, value);
            // Written last so it matches CompleteRead, which reads the name after the base fields.
            EncodedDataCodec.WriteString(output, value.Name);
        }

        protected override AuthenticatorRegistrationParameters CompleteRead(Stream input, IServiceDefinition definition, string controlGroup)
        {
            return new AuthenticatorRegistrationParameters(
                EncodedDataCodec.ReadString(input),
                definition,
                controlGroup);
        }
    }
}
