/*
 * Serialises plain control registration parameters, which on the wire are only the service id and
 * control group written by the base class.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using System.IO;

    using EvteNex.ClientInterface.Services;

    class ControlRegistrationParametersSerialiser : AbstractControlRegistrationParametersSerialiser<ControlRegistrationParameters>
    {
        public ControlRegistrationParametersSerialiser(
            ControlGroupSerialiser controlGroupSerialiser) 
            : base(
                serialiser: controlGroupSerialiser)
        {
        }

        /// <summary>
        /// Adds no fields, so it builds the parameters without reading from the stream.
        /// </summary>
        protected override ControlRegistrationParameters CompleteRead(
            Stream input,
            IServiceDefinition definition,
            ControlGroup group)
        {
            return new ControlRegistrationParameters(
                definition: definition,
                group: group);
        }
    }
}
