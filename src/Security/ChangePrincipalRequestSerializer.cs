/*
 * Converts ChangePrincipalRequest to and from a stream as the principal string followed by the
 * credentials, whose encoding is delegated to the injected credentials serializer.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.CommandServices.Security;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// A serializer for <see cref="ChangePrincipalRequest"/> instances.
    /// </summary>
    /// <seealso cref="ChangePrincipalRequest" />
    internal sealed class ChangePrincipalRequestSerializer : AbstractSerializer<ChangePrincipalRequest>
    {
        private readonly CredentialsSerializer credentialsSerializer;

        public ChangePrincipalRequestSerializer(CredentialsSerializer credentialsSerializer)
        {
            // Required at construction so Write and ReadUnchecked never meet a null delegate.
            this.credentialsSerializer = credentialsSerializer
                ?? throw new ArgumentNullException(nameof(credentialsSerializer));
        }

        public override void Write(Stream output, ChangePrincipalRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Principal);
            credentialsSerializer.Write(output, value.Credentials);
        }

        /// <summary>
        /// Reads fields in exactly the order Write emits them; reading credentials first would
        /// misinterpret the principal's bytes. The constructor call then applies its null checks to
        /// the decoded values.
        /// </summary>
        protected override ChangePrincipalRequest ReadUnchecked(Stream input)
        {
            var principal = EncodedDataCodec.ReadString(input);
            var credentials = credentialsSerializer.Read(input);

            return new ChangePrincipalRequest(principal, credentials);
        }
    }
}
