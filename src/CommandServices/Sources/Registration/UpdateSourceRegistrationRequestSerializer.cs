/*
 * Encodes a registration request as the conversation id, written by the injected serializer,
 * followed by the topic path as an encoded string, and decodes it in the same order.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Sources.Registration
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class UpdateSourceRegistrationRequestSerializer : AbstractSerializer<UpdateSourceRegistrationRequest>
  {
    private readonly Conversation.Conversation.ConversationIdSerializer theConversationIdSerializer;

    public UpdateSourceRegistrationRequestSerializer(Conversation.Conversation.ConversationIdSerializer conversationIdSerializer)
    {
      theConversationIdSerializer = conversationIdSerializer;
    }

    public override void Write(Stream output, UpdateSourceRegistrationRequest value)
    {
      // Here the id comes before the path, the opposite of the topic event registration layout, so
      // one serializer must not be used for the other's data.
      theConversationIdSerializer.Write(output, value.ConversationId);
      EncodedDataCodec.WriteString(output, value.TopicPath);
    }

    protected override UpdateSourceRegistrationRequest ReadUnchecked(Stream input)
    {
      var conversationId = theConversationIdSerializer.Read(input);
      var path = EncodedDataCodec.ReadString(input);
      return new UpdateSourceRegistrationRequest(conversationId, path);
    }

  }
}
