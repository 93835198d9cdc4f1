/*
 * Completes deserialization of plain registration parameters. The base class has already read the
 * service definition and control group, so CompleteRead builds the parameters from those alone and
 * reads no further bytes.
 */
using System.IO;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    class ControlRegistrationParametersSerializer : AbstractControlRegistrationParametersSerializer<ControlRegistrationParameters>
    {
        protected override ControlRegistrationParameters CompleteRead(Stream input, Services.IServiceDefinition definition, string controlGroup)
        {
            return new ControlRegistrationParameters(
                            definition,
                            controlGroup);
        }
    }
}
