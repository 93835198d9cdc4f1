/*
 * Serializes a command script as a single encoded string holding its text; reading wraps that
 * string in a new SecurityCommandScript, whose constructor rejects null.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// A <see cref="ISerializer{T}"/> for <see cref="SecurityCommandScript"/>.
    /// </summary>
    internal sealed class SecurityCommandScriptSerializer : AbstractSerializer<SecurityCommandScript>
    {
        public override void Write(Stream output, SecurityCommandScript value)
        {
            EncodedDataCodec.WriteString(output, value.Script);
        }

        protected override SecurityCommandScript ReadUnchecked(Stream input)
        {
            return new SecurityCommandScript(EncodedDataCodec.ReadString(input));
        }
    }
}
