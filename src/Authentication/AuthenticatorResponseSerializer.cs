/*
 * Writes a response as one byte for its type, followed by the property map only for an allow.
 * Reading turns the byte back into a decision. An allow reads the map and an abstain returns the
 * shared Abstain. A deny or any unrecognised byte returns the shared Deny, and no further bytes
 * are read for those cases.
 */
using EvteNex.ClientInterface.Client.Security.Authentication;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System.IO;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class AuthenticatorResponseSerializer : AbstractSerializer<AuthenticatorResponse>
    {
        public override void Write(Stream output, AuthenticatorResponse value)
        {
            // The enum's underlying value is written as is, so its numeric values define the wire
            // format.
            EncodedDataCodec.WriteByte(output, (byte)value.Type);
            if (value.Type == AuthenticatorResponseType.ALLOW)
            {
                WriteStringMap(output, value.Properties);
            }
        }

        protected override AuthenticatorResponse ReadUnchecked(Stream input)
        {
            var type = (AuthenticatorResponseType)EncodedDataCodec.ReadByte(input);
            switch (type)
            {
                case AuthenticatorResponseType.ALLOW:
                    return AuthenticatorResponse.Allow(ReadStringMap(input));
                case AuthenticatorResponseType.ABSTAIN:
                    return AuthenticatorResponse.Abstain;
                case AuthenticatorResponseType.DENY:
                default:
                    return AuthenticatorResponse.Deny;
            }
        }
    }
}
