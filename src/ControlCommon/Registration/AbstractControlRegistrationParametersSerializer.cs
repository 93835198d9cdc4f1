/*
 * Serializes the fields that every control registration shares. Write emits the service definition
 * id as a 32-bit integer, then the control group string. ReadUnchecked consumes the same two
 * values in the same order, then hands the stream to a subclass's CompleteRead for any extra
 * fields. A subclass that writes more must call the base Write first so the layout matches the
 * read order.
 */
using System.IO;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.ControlCommon.Registration
{
    internal abstract class AbstractControlRegistrationParametersSerializer<T> : AbstractSerializer<T> where T : ControlRegistrationParameters
    {
        protected abstract T CompleteRead(Stream input, Services.IServiceDefinition definition, string controlGroup);

        public override void Write(Stream output, T value)
        {
            // service definition id
            EncodedDataCodec.WriteInt32(output, value.ServiceDefinition.Id);

            // control group
            EncodedDataCodec.WriteString(output, value.ControlGroup);
        }

        protected override T ReadUnchecked(Stream input)
        {
            Services.IServiceDefinition definition = StandardServices.GetService(EncodedDataCodec.ReadInt32(input));
            string controlGroup = EncodedDataCodec.ReadString(input);

            return CompleteRead(input, definition, controlGroup);
        }
    }
}
