/*
 * Converts an authentication response to and from binary: one type byte, then, only for an
 * allow-with-result response, the role strings followed by the string-to-string property map.
 * Write and ReadUnchecked must keep this field order in step, because nothing in the stream marks
 * where one field ends and the next begins.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Security.Authentication;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Authentication
{
    /// <summary>
    /// Serializer to transform an authentication response into its binary representation.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class AuthenticationResponseSerializer : AbstractSerializer<AuthenticationResponse>
    {
        /// <inheritdoc />
        public override void Write(Stream output, AuthenticationResponse value)
        {
            EncodedDataCodec.WriteByte(output, (byte)value.Type);
            // Only this type carries a payload. Deny, abstain and allow are the type byte alone,
            // so ALLOW is written as the single byte 2.
            if (value.Type == ResponseType.ALLOW_WITH_RESULT)
            {
                IAuthenticationResult result = value.Result;
                WriteReadonlyStrings(output, result.AdditionalRoles);

                // Properties come after roles, and ReadUnchecked reads them back in this same
                // order.
                WriteStringMap(output, result.AdditionalProperties);
            }
        }

        /// <inheritdoc />
        protected override AuthenticationResponse ReadUnchecked(Stream input)
        {
            ResponseType type = (ResponseType)EncodedDataCodec.ReadByte(input);
            switch (type)
            {
                case ResponseType.ABSTAIN:
                    // Types with no payload map to the instances exposed by
                    // AuthenticationResponse; nothing more is read from the stream.
                    return AuthenticationResponse.ABSTAIN.Value;

                case ResponseType.ALLOW:
                    return AuthenticationResponse.ALLOW.Value;

                case ResponseType.DENY:
                    return AuthenticationResponse.DENY.Value;

                case ResponseType.ALLOW_WITH_RESULT:
                    // Roles are read before properties to mirror Write, and the list is wrapped
                    // read-only to fit AuthenticationResult's constructor.
                    var roles = ReadStrings(input).AsReadOnly();
                    var properties = ReadStringMap(input);

                    return AuthenticationResponse.AllowWithResult(new AuthenticationResult(roles, properties));

                default:
                    // Any byte outside 0 to 3 ends here; a byte of 7, for example, raises
                    // InvalidDataException with 7 in the message.
                    throw new InvalidDataException(string.Format("Invalid authentication response type {0}.", (byte)type));
            }
        }
    }
}
