/*
 * Converts authentication requests to and from a stream as four fields in a fixed order: the
 * principal string, the credentials, the session details and the conversation id. The principal
 * goes through EncodedDataCodec, and each other field goes through the serialiser supplied to the
 * constructor. ReadUnchecked must read the fields in exactly the order Write produced them. The
 * conversation id written is the request's Context, which the request constructor receives as its
 * conversation id.
 */
using System.IO;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Security;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Authentication
{
    /// <summary>
    /// Serialises authentication request messages.
    /// </summary>
    internal class AuthenticationRequestSerialiser : AbstractSerialiser<AuthenticationRequest>
    {
        /// <summary>
        /// A serialiser for credentials.
        /// </summary>
        private readonly CredentialsSerialiser theCredentialsSerialiser;

        // A serialiser for the conversation key
        private readonly ConversationIdSerialiser theConversationIdSerialiser;

        /// <summary>
        /// Handles the session details field, which sits between the credentials and the
        /// conversation id in the stream.
        /// </summary>
        private readonly SessionDetailsSerialiser theSessionDetailsSerialiser;

        /// <summary>
        /// Create an instance of this serialiser.
        /// </summary>
        public AuthenticationRequestSerialiser(
            CredentialsSerialiser credentialsSerialiser,
            SessionDetailsSerialiser sessionDetailsSerialiser,
            ConversationIdSerialiser conversationIdSerialiser)
        {
            this.theCredentialsSerialiser = credentialsSerialiser;
            theSessionDetailsSerialiser = sessionDetailsSerialiser;
            theConversationIdSerialiser = conversationIdSerialiser;
        }

        protected override AuthenticationRequest ReadUnchecked(Stream input)
        {
            // This order must mirror Write; swapping any two reads would misread the bytes of
            // every field after them.
            var principal = EncodedDataCodec.ReadString(input);
            var credentials = theCredentialsSerialiser.Read(input);
            var sessionDetails = theSessionDetailsSerialiser.Read(input);
            var conversationId = theConversationIdSerialiser.Read(input);

            return new AuthenticationRequest(principal,
                                             credentials,
                                             sessionDetails,
                                             conversationId);
        }

        public override void Write(Stream output, AuthenticationRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Principal);
            theCredentialsSerialiser.Write(output, value.Credentials);
            theSessionDetailsSerialiser.Write(output, value.SessionDetails);
            // Context fills the slot that ReadUnchecked passes back to the constructor as
            // conversationId, so a round trip keeps the context.
            theConversationIdSerialiser.Write(output, value.Context);
        }
    }
}
