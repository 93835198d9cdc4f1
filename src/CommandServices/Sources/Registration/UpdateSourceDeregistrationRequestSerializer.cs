/*
 * Serializes a deregistration request as nothing but its conversation id, handing both directions
 * to the injected conversation id serializer and wrapping the decoded id in a new request.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.CommandServices.Sources.Registration
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class UpdateSourceDeregistrationRequestSerializer : AbstractSerializer<UpdateSourceDeregistrationRequest>
  {
    private readonly Conversation.Conversation.ConversationIdSerializer theConversationIdSerializer;

    public UpdateSourceDeregistrationRequestSerializer(Conversation.Conversation.ConversationIdSerializer conversationIdSerializer)
    {
      theConversationIdSerializer = conversationIdSerializer;
    }

    public override void Write(Stream output, UpdateSourceDeregistrationRequest value)
    {
      // The conversation id is the whole payload, so any field added to the request has to be
      // written here and read in ReadUnchecked.
      theConversationIdSerializer.Write(output, value.ConversationId);
    }

    protected override UpdateSourceDeregistrationRequest ReadUnchecked(Stream input)
    {
      var conversationId = theConversationIdSerializer.Read(input);
      return new UpdateSourceDeregistrationRequest(conversationId);
    }
  }
}
