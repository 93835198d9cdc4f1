/*
 * Encodes a ReauthenticateRequest as the principal string, then the credentials through the
 * injected credentials serializer, then the property map through the base serializer's string-map
 * helper.
 */
using System.IO;
using EvteNex.ClientInterface.CommandServices.Security;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// A serializer for <see cref="ReauthenticateRequest"/> instances.
    /// </summary>
    /// <seealso cref="ReauthenticateRequest" />
    internal sealed class ReauthenticateRequestSerializer : AbstractSerializer<ReauthenticateRequest>
    {
        private readonly CredentialsSerializer credentialsSerializer;

        public ReauthenticateRequestSerializer(CredentialsSerializer credentialsSerializer)
        {
            this.credentialsSerializer = credentialsSerializer;
        }

        public override void Write(Stream output, ReauthenticateRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Principal);
            credentialsSerializer.Write(output, value.Credentials);
            // The map comes last, after the variable-length credentials encoding.
            WriteStringMap(output, value.ProposedSessionProperties);
        }

        /// <summary>
        /// Decodes in the same three-field order Write uses; a change to the order in one method
        /// must be mirrored in the other or the fields misalign.
        /// </summary>
        protected override ReauthenticateRequest ReadUnchecked(Stream input)
        {
            var principal = EncodedDataCodec.ReadString(input);
            var credentials = credentialsSerializer.Read(input);
            var proposedSessionProperties = ReadStringMap(input);

            return new ReauthenticateRequest(principal, credentials, proposedSessionProperties);
        }
    }
}
