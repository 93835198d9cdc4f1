/*
 * Encodes an authentication request as four fields in a fixed order: the principal string, the
 * credentials, the session details and the conversation identifier. Each field is handled by its
 * own serializer, except the principal, which uses the shared string codec. Write and
 * ReadUnchecked must keep the same order, or every later field would be misread.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Security;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Authentication {
    /// <summary>
    /// A <see cref="ISerializer{TValue}"/> that will serialize and
    /// deserialize an <see cref="AuthenticationRequest"/>.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class AuthenticationRequestSerializer : AbstractSerializer<AuthenticationRequest> {

        private readonly CredentialsSerializer credentialsSerializer;
        private readonly ConversationIdSerializer conversationIdSerializer;
        private readonly SessionDetailsSerializer sessionDetailsSerializer;

        /// <summary>
        /// All three field serializers are required; a null one throws ArgumentNullException at
        /// construction, not on first use.
        /// </summary>
        public AuthenticationRequestSerializer(
                CredentialsSerializer credentialsSerializer,
                SessionDetailsSerializer sessionDetailsSerializer,
                ConversationIdSerializer conversationIdSerializer) {

            this.credentialsSerializer = credentialsSerializer
                ?? throw new ArgumentNullException(nameof(credentialsSerializer));
            this.sessionDetailsSerializer = sessionDetailsSerializer
                ?? throw new ArgumentNullException(nameof(sessionDetailsSerializer));
            this.conversationIdSerializer = conversationIdSerializer
                ?? throw new ArgumentNullException(nameof(conversationIdSerializer));
        }

        /// <summary>
        /// Reads in exactly the order Write emits. The request constructor throws
        /// ArgumentNullException if any decoded field is null.
        /// </summary>
        protected override AuthenticationRequest ReadUnchecked(Stream input) {
            string principal = EncodedDataCodec.ReadString(input);
            var credentials = credentialsSerializer.Read(input);
            var details = sessionDetailsSerializer.Read(input);
            var cid = conversationIdSerializer.Read(input);

            return new AuthenticationRequest(principal, credentials, details, cid);
        }

        /// <summary>
        /// The principal goes first through the string codec, and the conversation identifier goes
        /// last.
        /// </summary>
        public override void Write(Stream output, AuthenticationRequest value) {
            EncodedDataCodec.WriteString(output, value.Principal);
            credentialsSerializer.Write(output, value.Credentials);
            sessionDetailsSerializer.Write(output, value.SessionDetails);
            conversationIdSerializer.Write(output, value.ConversationId);
        }
    }
}
