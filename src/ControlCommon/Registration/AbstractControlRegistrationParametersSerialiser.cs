/*
 * Lays out control registration parameters the same way for every subclass: an int32 service
 * definition id, then the control group, then any fields the subclass adds. Reading follows this
 * order, resolving the id through StandardServices and handing the stream to CompleteRead for the
 * rest.
 */
namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    using System.IO;

    using EvteNex.ClientInterface.Services;
    using EvteNex.ClientInterface.Services.Definition;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;

    abstract class AbstractControlRegistrationParametersSerialiser<T> : AbstractSerialiser<T>
        where T : ControlRegistrationParameters
    {
        private readonly ControlGroupSerialiser theSerialiser;

        /// <summary>
        /// Called after the id and group are read, with the stream positioned at the subclass
        /// fields; it must read them in the order the subclass Write writes them.
        /// </summary>
        protected abstract T CompleteRead(
            Stream input,
            IServiceDefinition definition,
            ControlGroup group);

        protected AbstractControlRegistrationParametersSerialiser(
            ControlGroupSerialiser serialiser)
        {
            this.theSerialiser = serialiser;
        }

        public override void Write(
            Stream output,
            T value)
        {
            EncodedDataCodec.WriteInt32(output, value.ServiceDefinition.Id);
            this.theSerialiser.Write(output, value.ControlGroup);
        }

        protected override T ReadUnchecked(
            Stream input)
        {
            IServiceDefinition definition = StandardServices.GetService(EncodedDataCodec.ReadInt32(input));
            ControlGroup group = this.theSerialiser.Read(input);
            return this.CompleteRead(
                input: input,
                definition: definition,
                group: group);
        }
    }
}
