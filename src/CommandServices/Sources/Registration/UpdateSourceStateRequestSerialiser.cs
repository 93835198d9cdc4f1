/*
 * Encodes a state-change request as three parts in a fixed order: conversation identifier, old
 * state, then new state. Both states go through the same injected state serialiser, so only their
 * position tells them apart. Reading mirrors writing step by step, and reordering either side
 * would swap the old and new states.
 */
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;
using EvteNex.DiffusionCore.Serialisation;

namespace EvteNex.ClientInterface.CommandServices.Sources.Registration
{
    internal class UpdateSourceStateRequestSerialiser : AbstractSerialiser<UpdateSourceStateRequest>
    {
        private readonly UpdateSourceStateSerialiser theStateSerialiser;
        private readonly ConversationIdSerialiser theConversationIdSerialiser;

        public UpdateSourceStateRequestSerialiser(
            ConversationIdSerialiser conversationIdSerialiser,
            UpdateSourceStateSerialiser stateSerialiser)
        {
            theStateSerialiser = stateSerialiser;
            theConversationIdSerialiser = conversationIdSerialiser;
        }

        public override void Write(Stream output, UpdateSourceStateRequest value)
        {
            theConversationIdSerialiser.Write(output, value.ConversationId);
            // The old state comes before the new state. ReadUnchecked assigns the first decoded
            // state to oldState, so this order is part of the format.
            theStateSerialiser.Write(output, value.OldState);
            theStateSerialiser.Write(output, value.NewState);
        }

        protected override UpdateSourceStateRequest ReadUnchecked(Stream input)
        {
            var conversationId = theConversationIdSerialiser.Read(input);
            var oldState = theStateSerialiser.Read(input);
            var newState = theStateSerialiser.Read(input);
            return new UpdateSourceStateRequest(conversationId, oldState, newState);
        }
    }
}
