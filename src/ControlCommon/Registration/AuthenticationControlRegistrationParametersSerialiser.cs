/*
 * Serialises authentication registration parameters by writing the service id and control group
 * through the base class, then the handler name, then the requested detail types. Reading gets the
 * id and group from the base and then reads the handler name and details here, in the same order.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using System.Collections.Generic;
    using System.IO;

    using EvteNex.ClientInterface.Client.Details;
    using EvteNex.ClientInterface.Support.Details.Impl;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;

    class AuthenticationControlRegistrationParametersSerialiser : AbstractControlRegistrationParametersSerialiser<AuthenticationControlRegistrationParameters>
    {
        /// <summary>
        /// Handles the detail type list for both writing and reading, so the list encoding matches
        /// in both directions.
        /// </summary>
        private readonly ISerialiser<List<DetailType>> theDetailTypeSetSerialiser = 
            new DetailTypeSetSerialiser();

        public AuthenticationControlRegistrationParametersSerialiser(
            ControlGroupSerialiser serialiser) : base(
                serialiser: serialiser)
        {
        }

        public override void Write(Stream output, AuthenticationControlRegistrationParameters value)
        {
            // Base fields must be written first, because the base ReadUnchecked reads them before
            // it calls CompleteRead.
            base.Write(
                output: output,
                value: value);

            EncodedDataCodec.WriteString(
                output: output,
                value: value.HandlerName);

            this.theDetailTypeSetSerialiser.Write(
                output: output,
                value: value.RequestedDetails);
        }

        protected override AuthenticationControlRegistrationParameters CompleteRead(
            Stream input,
            Services.IServiceDefinition definition,
            ControlGroup group)
        {
            // The handler name comes before the detail list, matching Write.
            string handlerName = EncodedDataCodec.ReadString(input);
            List<DetailType> requestedDetails = this.theDetailTypeSetSerialiser.Read(input);

            return new AuthenticationControlRegistrationParameters(
                definition: definition,
                group: group,
                handlerName: handlerName,
                requestedDetails: requestedDetails);
        }
    }
}
