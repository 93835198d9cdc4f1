/*
 * Encodes an update request as its conversation identifier, topic path string and the update
 * itself, in that order. The identifier and the update each use an injected serialiser, and the
 * string uses the shared codec. ReadUnchecked rebuilds the request from the same three parts, so
 * both methods must agree on the sequence.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Content.Update;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Sources.Update
{
    internal class UpdateSourceUpdateRequestSerialiser : AbstractSerialiser<UpdateSourceUpdateRequest>
    {
        private readonly ConversationIdSerialiser theConversationIdSerialiser;
        private readonly UpdateSerialiser theUpdateSerialiser;

        public UpdateSourceUpdateRequestSerialiser(ConversationIdSerialiser conversationIdSerialiser, UpdateSerialiser updateSerialiser)
        {
            theConversationIdSerialiser = conversationIdSerialiser;
            theUpdateSerialiser = updateSerialiser;
        }

        public override void Write(Stream output, UpdateSourceUpdateRequest value)
        {
            theConversationIdSerialiser.Write(output, value.ConversationId);
            EncodedDataCodec.WriteString(output, value.TopicPath);
            theUpdateSerialiser.Write(output, value.Update);
        }

        protected override UpdateSourceUpdateRequest ReadUnchecked(Stream input)
        {
            // C# evaluates constructor arguments from left to right. The three reads therefore
            // consume the stream in the order Write produced: identifier, then path, then update.
            return new UpdateSourceUpdateRequest(
                theConversationIdSerialiser.Read(input),
                EncodedDataCodec.ReadString(input),
                theUpdateSerialiser.Read(input));
        }
    }
}
