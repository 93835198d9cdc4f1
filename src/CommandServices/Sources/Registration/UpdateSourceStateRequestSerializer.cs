/*
 * Writes a state change request as its conversation id followed by the old and new states, using
 * the injected id serializer and one state serializer for both states, and reads them back in that
 * order.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.CommandServices.Sources;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.CommandServices.Sources.Registration
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class UpdateSourceStateRequestSerializer : AbstractSerializer<UpdateSourceStateRequest>
  {
    private readonly UpdateSourceStateSerializer theStateSerializer;
    private readonly Conversation.Conversation.ConversationIdSerializer theConversationIdSerializer;

    public UpdateSourceStateRequestSerializer(Conversation.Conversation.ConversationIdSerializer conversationIdSerializer, UpdateSourceStateSerializer stateSerializer)
    {
      theStateSerializer = stateSerializer;
      theConversationIdSerializer = conversationIdSerializer;
    }

    public override void Write(Stream output, UpdateSourceStateRequest value)
    {
      theConversationIdSerializer.Write(output, value.ConversationId);
      theStateSerializer.Write(output, value.OldState);
      theStateSerializer.Write(output, value.NewState);
    }

    protected override UpdateSourceStateRequest ReadUnchecked(Stream input)
    {
      var conversationId = theConversationIdSerializer.Read(input);
      // The same serializer reads both states, so only their position tells them apart; swapping
      // these two reads would turn an INIT to ACTIVE change into ACTIVE to INIT.
      var oldState = theStateSerializer.Read(input);
      var newState = theStateSerializer.Read(input);
      return new UpdateSourceStateRequest(conversationId, oldState, newState);
    }
  }
}
