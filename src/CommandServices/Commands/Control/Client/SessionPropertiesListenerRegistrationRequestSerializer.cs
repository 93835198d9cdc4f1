/*
 * Encodes a listener registration request as an option byte, then the property keys for
 * registrations only, then the conversation id. Reading accepts the same layout and rebuilds the
 * request through its factory methods.
 */
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal class SessionPropertiesListenerRegistrationRequestSerializer : AbstractSerializer<SessionPropertiesListenerRegistrationRequest>
    {
        private readonly Conversation.Conversation.ConversationIdSerializer conversationIdSerializer;

        public SessionPropertiesListenerRegistrationRequestSerializer(Conversation.Conversation.ConversationIdSerializer conversationIdSerializer)
        {
            this.conversationIdSerializer = conversationIdSerializer;
        }

        public override void Write(Stream output, SessionPropertiesListenerRegistrationRequest value)
        {
            var properties = value.RequestedProperties;
            // A null key list marks a deregistration, so option 1 is written and no key list
            // follows.
            if (properties == null)
            {
                EncodedDataCodec.WriteByte(output, 1);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 0);
                // Keys are written before the conversation id, and ReadUnchecked reads them in
                // that same order.
                WriteStrings(output, properties.ToList());
            }

            conversationIdSerializer.Write(output, value.ConversationId);
        }

        // Returns a SessionPropertiesListenerRegistrationRequest
        protected override SessionPropertiesListenerRegistrationRequest ReadUnchecked(Stream input)
        {
            var opt = EncodedDataCodec.ReadByte(input);
            switch (opt)
            {
                case 0:
                    // Argument order matters here: ReadStrings consumes the keys from the stream
                    // before the conversation id is read.
                    return SessionPropertiesListenerRegistrationRequest.CreateRegistrationRequest(ReadStrings(input), conversationIdSerializer.Read(input));
                case 1:
                    return SessionPropertiesListenerRegistrationRequest.CreateDeregistrationRequest(conversationIdSerializer.Read(input));
                default:
                    // Any option byte other than 0 or 1 is rejected.
                    throw new IOException("Invalid option byte: " + opt);
            }
        }
    }
}
