/*
 * Encodes a registration request as its conversation identifier followed by its topic path as an
 * encoded string. The conversation identifier goes through the injected serialiser and the string
 * goes through the shared codec. ReadUnchecked reads the two parts in the same order that Write
 * produced them.
 */
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Sources.Registration
{
    internal class UpdateSourceRegistrationRequestSerialiser : AbstractSerialiser<UpdateSourceRegistrationRequest>
    {
        private readonly ConversationIdSerialiser theConversationIdSerialiser;

        public UpdateSourceRegistrationRequestSerialiser(ConversationIdSerialiser conversationIdSerialiser)
        {
            theConversationIdSerialiser = conversationIdSerialiser;
        }

        public override void Write(Stream output, UpdateSourceRegistrationRequest value)
        {
            theConversationIdSerialiser.Write(output, value.ConversationId);
            EncodedDataCodec.WriteString(output, value.TopicPath);
        }

        protected override UpdateSourceRegistrationRequest ReadUnchecked(Stream input)
        {
            // The conversation identifier comes first in the stream, so it must be read before the
            // topic path string or both fields would decode from the wrong bytes.
            var conversationId = theConversationIdSerialiser.Read(input);
            var topicPath = EncodedDataCodec.ReadString(input);
            return new UpdateSourceRegistrationRequest(conversationId, topicPath);
        }
    }
}
