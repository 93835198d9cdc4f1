using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Implementation of <see cref="ISerialiser{T}"/> which serialises
    /// a <see cref="SecurityCommandScript"/> to/from an I/O stream.
    /// </summary>
    /// <since>5.3</since>
    internal class SecurityCommandScriptSerialiser : AbstractSerialiser<SecurityCommandScript>
    {
        /// <inheritdoc />
        public override void Write (Stream output, SecurityCommandScript value)
        {
            // The whole script travels as one encoded string, with no other fields.
            EncodedDataCodec.WriteString (output, value.GetScript ());
        }

        /// <inheritdoc />
        protected override SecurityCommandScript ReadUnchecked (Stream input)
        {
            return new SecurityCommandScript (EncodedDataCodec.ReadString (input));
        }
    }
}
