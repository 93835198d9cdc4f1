/*
 * Encodes a session property validation as its type byte, followed by either a list of allowed
 * values or a regex string. Write casts the value to SessionPropertyValidation to get its type, so
 * any other ISessionPropertyValidation implementation throws InvalidCastException.
 */
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System.IO;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class SessionPropertyValidationSerializer : AbstractSerializer<ISessionPropertyValidation>
    {
        public override void Write(Stream output, ISessionPropertyValidation value)
        {
            var type = ((SessionPropertyValidation)value).ValidationType;
            EncodedDataCodec.WriteByte(output, (byte)type);
            // Every type other than VALUES is written as a regex, so such values must also
            // implement IMatchesSessionPropertyValidation.
            if (type == SessionPropertyValidation.Type.VALUES)
            {
                var values = (IValuesSessionPropertyValidation)value;
                WriteReadonlyStrings(output, values.Values);
            }
            else
            {
                var matches = (IMatchesSessionPropertyValidation)value;
                EncodedDataCodec.WriteString(output, matches.Regex);
            }
        }

        protected override ISessionPropertyValidation ReadUnchecked(Stream input)
        {
            // Mirrors Write: byte 1 reads a string list, and any other byte, including 0, reads a
            // single regex string.
            return EncodedDataCodec.ReadByte(input) == (byte)SessionPropertyValidation.Type.VALUES
                ? new ValuesSessionPropertyValidation(ReadStrings(input).AsReadOnly())
                : (ISessionPropertyValidation)new MatchesSessionPropertyValidation(EncodedDataCodec.ReadString(input));
        }
    }
}
