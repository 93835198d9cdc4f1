/*
 * Encodes a deregistration request as nothing but its conversation identifier. Both directions are
 * passed to the conversation identifier serialiser supplied at construction, so the wire form of
 * this request is the same as that of a conversation identifier on its own.
 */
using System.IO;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialisation;

namespace EvteNex.ClientInterface.CommandServices.Sources.Registration
{
    internal class UpdateSourceDeregistrationRequestSerialiser : AbstractSerialiser<UpdateSourceDeregistrationRequest>
    {
        /// <summary>
        /// Injected serialiser that handles the whole payload, both when writing and when reading.
        /// </summary>
        private readonly ConversationIdSerialiser theConversationIdSerialiser;

        public UpdateSourceDeregistrationRequestSerialiser(ConversationIdSerialiser conversationIdSerialiser)
        {
            theConversationIdSerialiser = conversationIdSerialiser;
        }

        public override void Write(Stream output, UpdateSourceDeregistrationRequest value)
        {
            theConversationIdSerialiser.Write(output, value.ConversationId);
        }

        protected override UpdateSourceDeregistrationRequest ReadUnchecked(Stream input)
        {
            return new UpdateSourceDeregistrationRequest(theConversationIdSerialiser.Read(input));
        }
    }
}
