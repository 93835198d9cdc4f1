/*
 * Encodes an AuthenticatorRequest as the principal, credentials, session properties, proposed
 * properties and conversation id, in that order. The injected serializers handle the credentials
 * and the conversation id. ReadUnchecked reads the fields back in the same order, so a change on
 * either side must be matched on the other.
 */
using EvteNex.ClientInterface.CommandServices.Security;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System.IO;
using EvteNex.ClientInterface.Conversation.Conversation;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class AuthenticatorRequestSerializer : AbstractSerializer<AuthenticatorRequest>
    {
        private readonly CredentialsSerializer credentialsSerializer;
        private readonly ConversationIdSerializer conversationIdSerializer;

        public AuthenticatorRequestSerializer(CredentialsSerializer credentialsSerializer, ConversationIdSerializer conversationIdSerializer)
        {
            this.credentialsSerializer = credentialsSerializer;
            this.conversationIdSerializer = conversationIdSerializer;
        }

        public override void Write(Stream output, AuthenticatorRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Principal);
            credentialsSerializer.Write(output, value.Credentials);
            WriteStringMap(output, value.SessionProperties);
            WriteStringMap(output, value.ProposedProperties);
            conversationIdSerializer.Write(output, value.ConversationId);
        }

        protected override AuthenticatorRequest ReadUnchecked(Stream input)
        {
            var principal = EncodedDataCodec.ReadString(input);
            var credentials = credentialsSerializer.Read(input);
            var sessionProperties = ReadStringMap(input);
            var proposedProperties = ReadStringMap(input);
            var cid = conversationIdSerializer.Read(input);

            // A null among the decoded values makes the constructor throw ArgumentNullException.
            return new AuthenticatorRequest(principal, credentials, sessionProperties, proposedProperties, cid);
        }
    }
}
