/*
 * Encodes an authentication response as one type byte. Only allow-with-result is followed by more
 * data: the result's additional roles, then its additional properties. Reading finds the type from
 * the byte by name. It returns the shared DENY, ABSTAIN and ALLOW instances for the three plain
 * types, and builds a new AuthenticationResult for allow-with-result.
 */
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Security.Authentication;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Authentication
{
    /// <summary>
    /// Serialises authentication response messages.
    /// </summary>
    internal class AuthenticationResponseSerialiser : AbstractSerialiser<AuthenticationResponse>
    {
        /// <inheritdoc />
        public override void Write(Stream output, AuthenticationResponse value)
        {
            TypeCode typeCode = value.Type;
            EncodedDataCodec.WriteByte(output, typeCode.Code);

            // Only ALLOW_WITH_RESULT has a body; every other type is the code byte alone, for
            // example DENY is just the byte 0.
            if (typeCode == TypeCode.ALLOW_WITH_RESULT)
            {
                IAuthenticationResult authenticationResult = value.Result;
                WriteStrings(output, authenticationResult.AdditionalRoles);
                WriteStringMap(output, authenticationResult.AdditionalProperties);
            }
        }

        /// <inheritdoc />
        protected override AuthenticationResponse ReadUnchecked(Stream input)
        {
            var code = EncodedDataCodec.ReadByte(input);

            switch (CodeEnum<TypeCode, byte>.FromCode(code).Name)
            {
                case "ABSTAIN":
                    return AuthenticationResponse.ABSTAIN;
                case "ALLOW":
                    return AuthenticationResponse.ALLOW;
                case "ALLOW_WITH_RESULT":
                {
                    // The roles are copied into a HashSet, so a role name repeated in the stream
                    // ends up in the result once.
                    var roles = new HashSet<string>(ReadStrings(input));
                    var properties = ReadStringMap(input);
                    return AuthenticationResponse.Allow(
                        new AuthenticationResult(roles, properties));
                }
                case "DENY":
                    return AuthenticationResponse.DENY;
            }

            // Reached only when the decoded code's name matches none of the four cases; the caller
            // then gets null instead of a response.
            return null;
        }
    }
}
